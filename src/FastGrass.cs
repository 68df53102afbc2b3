/*
 * Draws a grass patch as legacy particles: Start emits packedGrassCount particles, the next Update
 * places each at a stored position with a random size and gives every particle the same UV
 * rectangle. FixedUpdate then shows the renderer only while the motorcycle is within 100 units
 * (squared distance under 10000) and rebuilds the UV tiles when the renderer has none.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
	
public class FastGrass : MonoBehaviour {
	public bool noRandom;
	public float sizeX = 0.5f;
	public float sizeY = 0.5f;
	public float offsetX;
	public float offsetY;
	public Material[] myMaterial;
	
	public float m_GrassSize = 0.5f;
	public bool m_UseLocalPosition;
	
	public int packedGrassCount;
	bool halfMe;
    public const int MAX_GRASS = 5000;
	private int _currentGrassCount;
	
	bool _canInitialise;
	private ParticleEmitter _emitter;
	private ParticleRenderer _renderer;
	private Particle[] _particles;
	
	public List<float> xPositions = new List<float>();
	public List<float> yPositions = new List<float>();
	public List<float> zPositions = new List<float>();
	float xPos;
	float yPos;
	float zPos;

	void Start() {
		_emitter = gameObject.GetComponent<ParticleEmitter>();
		_renderer = gameObject.GetComponent<ParticleRenderer>();
		
		_particles = particleEmitter.particles;
		_currentGrassCount = packedGrassCount;

		// With halfMe, half the count is emitted and Update reads every second position: 7
		// positions give 3 particles using indexes 0, 2 and 4.
		if(halfMe==true){
			_currentGrassCount = (int)(_currentGrassCount/2f);
		}
		_emitter.maxEmission = _currentGrassCount;
		_emitter.minEmission = _currentGrassCount;
		_emitter.enabled = true;
		_emitter.Emit( _currentGrassCount );
		_renderer.enabled = true;
		
		_canInitialise = true;
	}

	bool lastClose;
	void FixedUpdate(){
		if(Motorcycle_Controller.self!=null){
			if(Motorcycle_Controller.goodToGo==true){
				float inDistance = 10000f;
				bool nowClose=false;
				float dist = (Motorcycle_Controller.self.transform.position - transform.position).sqrMagnitude;

				if(dist < inDistance ){
					nowClose=true;
				} else {
					nowClose=false;
				}

				if(_renderer.enabled != nowClose){
					_renderer.enabled = nowClose;
				}

				// _canInitialise false means Update has already placed the particles.
				if(nowClose==true && _canInitialise==false){
					if(_renderer.uvTiles.Length==0){
						updateOffsets();
					}
				}
				lastClose = nowClose;
			}
		}
	}

	void Reset(){
		// The editor sends Reset before Start has read the particles.
		if(_particles!=null){updateOffsets();}
	}
	void updateOffsets(){
		Rect[] m_Rects = new Rect[ _particles.Length ];
		for( int i = 0; i < _particles.Length; i++ )
		{
			m_Rects[i] = new Rect( offsetX, offsetY, sizeX, sizeY  );
		}
		_renderer.uvTiles = m_Rects;
	}
	void Update(){
		if(_canInitialise){
			_canInitialise = false;
			
			_particles = particleEmitter.particles;
			
			for(int i = 0; i < _particles.Length; i++)
			{
				// The position lists are indexed per particle, so each must hold at least as many
				// entries as there are particles, or twice that less one with halfMe.
				int packedIndex = i;
				if(halfMe==true){
					packedIndex *= 2;
				}
				xPos = xPositions[packedIndex];
				yPos = yPositions[packedIndex];
				zPos = zPositions[packedIndex];

				// Size runs from m_GrassSize to 1.5 times it, 0.5 to 0.75 at the default, and the
				// particle is raised by half its size; noRandom fixes size at 1.5 times and
				// applies no raise.
				float sizeOffset = UnityEngine.Random.value * m_GrassSize * 0.5f;
				float size = m_GrassSize + sizeOffset;
				float downPush = size/2;
				if(noRandom==true){
					size = m_GrassSize + (m_GrassSize*0.5f);
					downPush=0f;
				}
				_particles[i].size = size ;
				_particles[i].position = new Vector3( xPos, yPos+downPush, zPos );
				if(m_UseLocalPosition)
				{
					// With m_UseLocalPosition the stored positions are offsets from this object's
					// position; its rotation and scale are not applied.
					_particles[i].position += transform.position;
				}
			}
			updateOffsets();
		
			_emitter.particles = _particles;
		}
	}
}

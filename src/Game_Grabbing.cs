/*
 * Lets a vehicle controller lift a sequence of target objects, carry each one hanging between two
 * chain points, and set it down at a drop point that moves for each later delivery. Most state is
 * static and shared by all instances: the carried object, lift and drop counts, the target index
 * and several countdowns that fire prompts, camera moves and radar changes. Start registers each
 * instance, and cleanUp destroys registered objects and resets every counter and flag. fixedTick
 * runs the intro countdown, and each instance's FixedUpdate handles pickup, carrying and the other
 * countdowns.
 */
using UnityEngine;
using System.Collections.Generic;

public class Game_Grabbing:MonoBehaviour
{
	/// <summary>
	/// Each started instance adds itself once. The first entry is the one instance that steps the
	/// shared countdowns in FixedUpdate.
	/// </summary>
	public static List<Game_Grabbing> cleanupList=new List<Game_Grabbing>();
	public const float DangleHeight=0.74F;
	/// <summary>
	/// The object being carried, or null. Pickup in FixedUpdate sets it, and drop and cleanUp clear
	/// it.
	/// </summary>
	public static Game_Grabbing currentGrabbable;
	public GameObject landingObject;
	bool isDropping;
	public static int numLifted=0;
	public static int numDropped=0;
	/// <summary>
	/// Each countdown is idle at -1. A positive value loses one per step and fires its action when
	/// it reaches -1, so a value of 120 fires on the 121st step.
	/// </summary>
	static int triggerTakeItMessage=-1;
	static int triggerLandSafely=-1;
	static int triggerNextOne=-1;
	public static int triggerShowIntro=60;
	

	/// <summary>
	/// Index into DeleteTestStuff.current.targetObjects of the object to deliver next. Only drop
	/// and cleanUp change it.
	/// </summary>
	public static int targetIndex=0; 
	public static GameObject currentTarget
	{
		get
		{
			// Returning null once the index passes the end is how drop recognises the final
			// delivery.
			if(DeleteTestStuff.current!=null && targetIndex<DeleteTestStuff.current.targetObjects.Count)
			{
				return DeleteTestStuff.current.targetObjects[targetIndex];
			}
			return null;
		}
	}

	public bool isCurrent
	{get{return gameObject==currentTarget;}}

	
	public static void clearCurrent()
	{
		
	}
	
	public void Start()
	{
		if(cleanupList.IndexOf(this)==-1) {cleanupList.Add(this);}
		
		// Detaching lets the object move in world space instead of following its former parent.
		transform.parent=null;
	}
	
	public static void cleanUp()
	{
		currentGrabbable=null;
		for(int i=0;i<cleanupList.Count;i++)
		{
			if(cleanupList[i]!=null)
			{
				// Objects whose name contains "static" survive the reset, but they still leave the
				// list.
				if(cleanupList[i].name.IndexOf("static")==-1)
				{
					Destroy(cleanupList[i].gameObject);
				}
			}
		}
		triggerShowIntro=60;
		
		cleanupList.Clear();
		numLifted=0;
		numDropped=0;
		targetIndex=0;
		didDelay=false;
		
		targetIndex=0;
		triggerTakeItMessage=-1;
		triggerLandSafely=-1;
		triggerNextOne=-1;
		firstFrame=true;
	}	
	
	
	static bool firstFrame=true;
	static bool didDelay=false;
	/// <summary>
	/// Does nothing until a transport level and the vehicle exist. On its first run after a reset
	/// it hides the drop point and exit trigger. Starting from 60, the intro fires on the 61st
	/// call.
	/// </summary>
	public static void fixedTick()
	{
		if(DeleteTestStuff.current==null) {return;}
		if(DeleteTestStuff.current.isTransport==false) {return;}
		if(Motorcycle_Controller.self==null) {return;}
		
		if(firstFrame==true)
		{
			firstFrame=false;
			DeleteTestStuff.current.droppoint.SetActive(false);
			BoardingTriggers.exitTrigger.SetActive(false);
		}
		
		if(triggerShowIntro>-1)
		{
			triggerShowIntro--;
			if(triggerShowIntro==-1)
			{
				
				if(DeleteTestStuff.current.doShowIntro ||
				   DeleteTestStuff.current.doShowTutorial)
				{
					Instructor.hideAllInstruction();
                    Instructor.flashTimed(DeleteTestStuff.current.instructionText, 104, string.Empty);	
					
					CameraFollow2D.self.camLookTarget=DeleteTestStuff.current.cam_intro_looktarg.transform;
					CameraFollow2D.self.camPosTarget=DeleteTestStuff.current.cam_intro_targpos.transform;
					CameraFollow2D.instantUpdate();
					
				}
				
			}
		}
		
	}
	
	public void drop()
	{
		// Acts only while this object is carried, the instructor is idle, and this is the current
		// target.
		if(currentGrabbable==this && Instructor.isBusy==false && isCurrent)
		{
			currentGrabbable=null;
			int flashTime=180;
			if(DeleteTestStuff.current!=null && DeleteTestStuff.current.fasterTransportDrops) {flashTime=88;}
			else{flashTime=180;}
			
			Instructor.flashTimed(string.Empty,flashTime,string.Empty);	
					
			CameraFollow2D.self.camLookTarget=DeleteTestStuff.current.cam_dropping_looktarg.transform;
			CameraFollow2D.self.camPosTarget=DeleteTestStuff.current.cam_dropping_targpos.transform;
			CameraFollow2D.instantUpdate();
			
			numDropped++;
			targetIndex++;
			successfullyDropped=true;
			
			MeshRadar.removeTarget(DeleteTestStuff.current.droppoint);
			MeshRadar.removeTarget(gameObject);
			// Parenting the object to the vehicle makes it move along when the vehicle jumps to
			// the drop point; it is then detached there.
			transform.parent=Motorcycle_Controller.self.transform;
			
			Motorcycle_Controller.self.transform.position=DeleteTestStuff.current.droppoint.transform.position;
			transform.parent=null;
			// After the first drop numDropped is 1, so altDropPoints[0] becomes the drop point for
			// the second delivery; with no entry left, the point stays where it is.
			int altDropsIndex=numDropped-1; 
			if(altDropsIndex<DeleteTestStuff.current.altDropPoints.Count)
			{
				DeleteTestStuff.current.droppoint.transform.position=DeleteTestStuff.current.altDropPoints[altDropsIndex].transform.position;
				DeleteTestStuff.current.cam_dropping_looktarg.transform.position=DeleteTestStuff.current.altDropPoints[altDropsIndex].transform.position;
				
			}
			// With a landing object the body stays kinematic and Update glides it into place;
			// otherwise physics drops it from rest.
			if(landingObject!=null)
			{
				rigidbody.isKinematic=true;
			}else
			{
				rigidbody.isKinematic=false;
				rigidbody.velocity=Vector3.zero;
				rigidbody.angularVelocity=Vector3.zero;
			}
			
			
			
			// A remaining target schedules the next-item prompt. After the last one, the drop
			// point is hidden and the landing prompt is scheduled.
			if(currentTarget!=null){triggerNextOne=120;}
			else {
				DeleteTestStuff.current.droppoint.gameObject.SetActive(false);
				triggerLandSafely=180;
				
			}
		
			isDropping=true;
			
		}
		
		
	}
	/// <summary>
	/// Set on delivery so this object cannot be picked up again.
	/// </summary>
	bool successfullyDropped=false;
	void FixedUpdate()
	{
		if(DeleteTestStuff.current==null) {return;}
		if(DeleteTestStuff.current.isTransport==false) {return;}
		if(Motorcycle_Controller.self==null) {return;}
		
		// The static countdowns are shared, so only the first registered object steps them.
		bool stepsCountdowns=cleanupList.IndexOf(this)==0;
		// Fires 61 steps after the first lift and reveals the drop point. Tutorial or forced mode
		// also moves the camera and flashes the prompt; otherwise only a toast appears.
		if(triggerTakeItMessage>-1 && stepsCountdowns)
		{
			triggerTakeItMessage--;
			if(triggerTakeItMessage==-1)
			{
				DeleteTestStuff.current.droppoint.SetActive(true);
				if(DeleteTestStuff.showTutorial || DeleteTestStuff.forceShowDropzone )
				{
					CameraFollow2D.self.camLookTarget=DeleteTestStuff.current.cam_dropzone_looktarg.transform;
					CameraFollow2D.self.camPosTarget=DeleteTestStuff.current.cam_dropzone_targpos.transform;
					CameraFollow2D.instantUpdate();
					
					Instructor.flashTimed("Take it to the dropzone!",104,string.Empty);
				}else
				{
					Persistent.Toast("Take it to the dropzone!");
				}
				
			}
			
		}
		
		
		if(currentGrabbable==this)
		{
			
			// Hangs the object at the chain midpoint. It is raised while altitude is below 0.8 and
			// then lowered 0.24; at altitude 0.5 the net shift is +0.06.
			Vector3 gotoPos=(Motorcycle_Controller.self.chainExtraA.transform.position+
				             Motorcycle_Controller.self.chainExtraB.transform.position)*0.5F;
			if(Motorcycle_Controller.altitude<0.8F)
			{
				gotoPos.y+=0.8F- Motorcycle_Controller.altitude;
			}
			gotoPos+=Vector3.up*-0.24F;
			// The first step after pickup teleports the object; later steps use MovePosition on
			// the kinematic body.
			if(instantPosition) 
			{
				instantPosition=false;
				transform.position=gotoPos;
			}else
			{
				
				rigidbody.MovePosition(gotoPos);
				
			} 
			
			
		}
		
		// This countdown and the next one pause while the instructor is busy. When this one fires,
		// it enables landing, shows and registers the exit trigger and moves the pickup trigger
		// onto it.
		if(Instructor.isBusy==false && triggerLandSafely>-1 && stepsCountdowns)
		{
			triggerLandSafely--;
			if(triggerLandSafely==-1)
			{
				LevelScript.canLand=true;
				BoardingTriggers.exitTrigger.gameObject.SetActive(true);
				BoardingTriggers.pickupTrigger.transform.position=BoardingTriggers.exitTrigger.transform.position;
				DeleteTestStuff.current.droppoint.gameObject.SetActive(false);
			
				MeshRadar.registerTarget(BoardingTriggers.exitTrigger,false,false,true,false,false);
				
				if(DeleteTestStuff.showTutorial || DeleteTestStuff.forceShowExit)
				{
					CameraFollow2D.self.camLookTarget=DeleteTestStuff.current.cam_exit_looktarg.transform;
					CameraFollow2D.self.camPosTarget=DeleteTestStuff.current.cam_exit_targpos.transform;
					CameraFollow2D.instantUpdate();
					Instructor.flashTimed("Now land safely!",104,string.Empty);	
				}
				else
				{
					Persistent.Toast("Now land safely!");	
				}
				
			}
		}
		
		if(Instructor.isBusy==false && triggerNextOne>-1 && stepsCountdowns)
		{
			triggerNextOne--;
			if(triggerNextOne==-1)
			{
				// Puts the next target on the radar and places the pickup trigger 2 units below
				// it.
				MeshRadar.registerTarget(currentTarget.gameObject,true,false,false,false,false);
				BoardingTriggers.pickupTrigger.transform.position=currentTarget.transform.position+Vector3.up*-2.0F;
				
				if(DeleteTestStuff.current!=null && DeleteTestStuff.current.useAlternatePickupMessage)
				{
					Persistent.Toast(DeleteTestStuff.current.alternatePickupMessage);
				}
				else
				{
					Persistent.Toast("Get the next item...");	
				}
				
			}
		}
		
		// Once per reset, the first target puts itself on the radar when its frame count passes 5,
		// which happens on its seventh counted step.
		if(didDelay==false)
		{
			if(frameCount>5 && targetIndex==0 && isCurrent)
			{
				didDelay=true;
				Debug.Log("Did delayed radar register for target 0...");
				MeshRadar.registerTarget(gameObject,true,false,false,false,false);
			}
			frameCount++;
		}
		
		
		if(currentGrabbable==null && Instructor.isBusy==false)
		{

			bool successfullyPicked=false;

			// In the editor, holding T also picks up the current target without being close.
			if(successfullyDropped==false && isClose){successfullyPicked=true;}
			if(Persistent.inEditor)
			{
				if(Input.GetKey(KeyCode.T)&& isCurrent){successfullyPicked=true;}
			}
			
			
			if(successfullyPicked==true)
			{
				if(isCurrent)
				{
					
					// Taking the object swaps the radar target to the drop point. The object is
					// made kinematic, lifted 0.2, and snaps to its position and rotation on the
					// next updates.
					DeleteTestStuff.enableStatic(gameObject,false);
					currentGrabbable=this;
					MeshRadar.removeTarget(gameObject);
					
					
					rigidbody.isKinematic=true;
					rigidbody.interpolation=RigidbodyInterpolation.Interpolate;
					
					numLifted++;
					Persistent.Toast(string.Empty);	
					MeshRadar.removeTarget(gameObject);
					MeshRadar.registerTarget(DeleteTestStuff.current.droppoint,false,true,false,false,false);
					BoardingTriggers.pickupTrigger.transform.position=DeleteTestStuff.current.droppoint.transform.position+Vector3.up*-2.0F;
						
					
					instantRotation=true;
					instantPosition=true;	
					transform.position=transform.position+Vector3.up*0.2F;
					
					// The first lift starts the 60-step take-it countdown; later lifts only toast.
					if(numLifted==1)
					{
						triggerTakeItMessage=60;
					}
					else
					{
						Persistent.Toast("Connected!");	
					}
				}else
				{
					Persistent.Toast("Wrong object!");
					drop();
				}
			}
		}
		
		// While carrying, the pickup trigger sits 2 units below the drop point; otherwise it sits
		// below this object.
		if(isCurrent && BoardingTriggers.pickupTrigger!=null)
		{
			if(currentGrabbable==this)
			{
				BoardingTriggers.pickupTrigger.transform.position=DeleteTestStuff.current.droppoint.transform.position+Vector3.up*-2.0F;
				
			}else
			{
				BoardingTriggers.pickupTrigger.transform.position=transform.position+Vector3.up*-2.0F;
			}
		}
		
	}
	
	
	bool instantRotation=false;
	bool instantPosition=false;
	public bool isClose
	{
		
		get
		{
			// Box test on the offset between vehicle and object: |x| and |z| under 1.2 and |y|
			// under 1.8. An offset of (1.0, 1.5, 0.5) counts as close; x = 1.3 does not.
			if(Motorcycle_Controller.self!=null && Motorcycle_Controller.self.chainBottomA!=null)
			{
					Vector3 diff=Motorcycle_Controller.self.transform.position -transform.position;
					
					float hexWd=1.2F;
					float hexHt=1.8F;
					
					
					if(Mathf.Abs(diff.x)<hexWd && 
					   Mathf.Abs(diff.z)<hexWd && 
					   Mathf.Abs(diff.y)<hexHt)
					{return true;}
			}
			return false;
		}
	}
	int frameCount=0;
	void Update()
	{
		if(currentGrabbable==this)
		{
			// The carried object faces along the chain from B to A, snapping on the first frame
			// after pickup and easing toward it afterwards.
			Vector3 diff = Motorcycle_Controller.self.chainExtraA.transform.position - Motorcycle_Controller.self.chainExtraB.transform.position;
			Quaternion targetRot=Quaternion.LookRotation(diff);
			if(instantRotation)
			{
				instantRotation=false;
				transform.rotation=targetRot;
			}
			else
			{
				transform.rotation=Quaternion.Lerp(transform.rotation,targetRot,Time.deltaTime*10.0F);
			}
			
			
		}
		
		
		if(isDropping==true && landingObject!=null)
		{
			
			Quaternion targetRot=landingObject.transform.rotation;
			transform.rotation=Quaternion.Lerp(transform.rotation,targetRot,Time.deltaTime*10.0F);
			
			// Moves 4·deltaTime of the remaining gap each frame, about 6.7% at 60 fps. A squared
			// distance under 0.1 (about 0.32 units) ends the glide with a snap and a puff.
			transform.position+=(landingObject.transform.position-transform.position)*Time.deltaTime*4.0F;
			
			
			if((transform.position-landingObject.transform.position).sqrMagnitude <0.1F)
			{
				isDropping=false;
				Puff.makeCone(transform.position,Vector3.zero);
				transform.position=landingObject.transform.position;
			}
			
		}
		
	}


	
	
	void blahFunction()
	{
	}
}

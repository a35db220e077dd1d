/*
 * Plays a randomised footstep sound each time the object's trigger touches a collider on layer 8,
 * using a clip set chosen by the floor's tag. One bool per surface records the current floor, and
 * a clip set is reloaded only when the tag names a surface that is not already current.
 * loadFootsteps fills the four public clip fields from a resources path built from audioPrefix.
 * Sound is held back until ResetAudio, invoked by name, has set audioCanPlay.
 */
using UnityEngine;

public class FootstepAudioErica : MonoBehaviour {
	private float pitchTweak;
	private float volumeTweak;
	private int randomStep;
	private string audioToPlay;
	private string audioPrefix;
	
	public AudioClip audioStep1;
	public AudioClip audioStep2;
	public AudioClip audioStep3;
	public AudioClip audioStep4;
	
	/// <summary>
	/// Exactly one of these flags is true after any floor tag below has matched, because each
	/// branch clears all the others.
	/// </summary>
	private bool onAsphalt = false;
	private bool onConcrete = false;
	private bool onConcreteWet = false;
	private bool onDirt = false;
	private bool onCarpet = false;
	private bool onGrass = false;
	private bool onGrassWet = false;
	private bool onGravel = false;
	private bool onMud = false;
	private bool onStone = false;
	private bool onTile = false;
	
	private bool audioCanPlay;
    private void Start () {
		
	}
	
	/// <summary>
	/// The path is the fixed folder, the prefix and the step number; for example "ericagrassstep0"
	/// and 2 give "Audio/SFX/Footsteps/Erica/ericagrassstep02".
	/// </summary>
	private void loadFootsteps () {
		audioStep1 = Resources.Load("Audio/SFX/Footsteps/Erica/" + audioPrefix + "1") as AudioClip;
		audioStep2 = Resources.Load("Audio/SFX/Footsteps/Erica/" + audioPrefix + "2") as AudioClip;
		audioStep3 = Resources.Load("Audio/SFX/Footsteps/Erica/" + audioPrefix + "3") as AudioClip;
		audioStep4 = Resources.Load("Audio/SFX/Footsteps/Erica/" + audioPrefix + "4") as AudioClip;
	}
	
	private void OnTriggerEnter(Collider other) {
		if (other.gameObject.layer == 8) {
			// The int overload of Random.Range excludes its maximum, so pitch is 100 to 124
			// divided by 100, that is 1.00 to 1.24.
			pitchTweak = UnityEngine.Random.Range(100,125);
			audio.pitch = pitchTweak / 100;
			
			// Volume is 80 to 99 percent of the full SFX volume; for example 90 with a full volume
			// of 0.5 gives 0.45.
			volumeTweak = UnityEngine.Random.Range(80,100);
			audio.volume = PosPrefsManager.GetFullSFXVolume() * (volumeTweak / 100);
			// The exclusive maximum makes randomStep 1, 2, 3 or 4, one per clip field.
			randomStep = UnityEngine.Random.Range(1,5);
			
			// The not-already-on check means walking across several colliders of the same surface
			// does not reload the clips each step.
			if(other.gameObject.tag == "Floor_Asphalt" && !onAsphalt) {
				onAsphalt = true;
				onConcrete = onConcreteWet = onDirt = onCarpet = onGrass = onGrassWet = onGravel = onMud = onStone = onTile = false;
			}
			if (other.gameObject.tag == "Floor_Carpet" && !onCarpet) {
				onCarpet = true;
				onAsphalt = onConcrete = onConcreteWet = onDirt = onGrass = onGrassWet = onGravel = onMud = onStone = onTile = false;
				audioPrefix = "ericacarpetstep0";
				loadFootsteps();
			}
			if (other.gameObject.tag == "Floor_Concrete" && !onConcrete) {
				onConcrete = true;
				onAsphalt = onConcreteWet = onDirt = onCarpet = onGrass = onGrassWet = onGravel = onMud = onStone = onTile = false;
				audioPrefix = "ericaconcretestep0";
				loadFootsteps();
			}
			if (other.gameObject.tag == "Floor_ConcreteWet" &&!onConcreteWet) {
				onConcreteWet = true;
				onAsphalt = onConcrete = onDirt = onCarpet = onGrass = onGrassWet = onGravel = onMud = onStone = onTile = false;
				audioPrefix = "ericaconcretewetstep0";
				loadFootsteps();
			}
			if (other.gameObject.tag == "Floor_Dirt" && !onDirt) {
				onDirt = true;
				onAsphalt = onConcrete = onConcreteWet = onCarpet = onGrass = onGrassWet = onGravel = onMud = onStone = onTile = false;
				audioPrefix = "ericadirtdrystep0";
				loadFootsteps();
			}
			if (other.gameObject.tag == "Floor_Grass" && !onGrass) {
				onGrass = true;
				onAsphalt = onConcrete = onConcreteWet = onDirt = onCarpet = onGrassWet = onGravel = onMud = onStone = onTile = false;
				audioPrefix = "ericagrassstep0";
				loadFootsteps();
			}
			if (other.gameObject.tag == "Floor_GrassWet" && !onGrassWet) {
				onGrassWet = true;
				onAsphalt = onConcrete = onConcreteWet = onDirt = onCarpet = onGrass = onGravel = onMud = onStone = onTile = false;
				audioPrefix = "ericagrasswetstep0";
				loadFootsteps();
			}
			if (other.gameObject.tag == "Floor_Gravel" && !onGravel) {
				onGravel = true;
				onAsphalt = onConcrete = onConcreteWet = onDirt = onCarpet = onGrass = onGrassWet = onMud = onStone = onTile = false;
				audioPrefix = "ericagravelstep0";
				loadFootsteps();
			}
			if (other.gameObject.tag == "Floor_Mud" && !onMud) {
				onMud = true;
				onAsphalt = onConcrete = onConcreteWet = onDirt = onCarpet = onGrass = onGrassWet = onGravel = onStone = onTile = false;
			}
			if (other.gameObject.tag == "Floor_Stone" && !onStone) {
				Debug.Log("First hit stone");
				onStone = true;
				onAsphalt = onConcrete = onConcreteWet = onDirt = onCarpet = onGrass = onGrassWet = onGravel = onMud = onTile = false;
				audioPrefix = "ericalimp0";
				loadFootsteps();
			}
			if (other.gameObject.tag == "Floor_Tile" && !onTile) {
				onTile = true;
				onAsphalt = onConcrete = onConcreteWet = onDirt = onCarpet = onGrass = onGrassWet = onGravel = onMud = onStone = false;
			}

			// audioCanPlay starts false and only ResetAudio sets it, so the first contacts are
			// silent and each of them schedules another ResetAudio one second later.
			if (audioCanPlay) {
				if (randomStep == 1) {
					audio.clip = audioStep1;
					audio.Play();
				}
				else if (randomStep == 2) {
					audio.clip = audioStep2;
					audio.Play();
				}
				else if (randomStep == 3) {
					audio.clip = audioStep3;
					audio.Play();
				}
				else {
					audio.clip = audioStep4;
					audio.Play();
				}
			}
			else {
				Invoke("ResetAudio",1.0f);
			}
		}
	}
	
	private void ResetAudio () {
		audioCanPlay = true;
	}
	
}

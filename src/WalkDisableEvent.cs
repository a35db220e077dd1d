/*
 * Unless muted, playing this event sets or clears the global PosGuiLayers.NoWalking flag. If both
 * disableWalking and enableWalking are set, enabling is applied last and wins.
 */
using UnityEngine;

public class WalkDisableEvent : GameEvent {
	
	public bool muteEvent = false;

	public bool disableWalking = false;
	public bool enableWalking = false;
		
	public WalkDisableEvent() {

    }

    // Use this for initialization
    
    void Start()
	{
				
	}

    public override void Play()
    {
		if(!muteEvent)
		{
			
			if(disableWalking == true)
			{
				PosGuiLayers.NoWalking = true;
			}
			
			if(enableWalking == true)
			{
				PosGuiLayers.NoWalking = false;
			}
			
		}
		
        base.Play();
    }

    // Update is called once per frame
    
    void Update() 
	{
	
	}

    public override void Stop()
    {
        base.Stop();
    }
}

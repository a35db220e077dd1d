using Melnoro.LogicManager;

using UnityEngine;

/// <summary>
/// Event that hides the caption shown by LogicManager's interface, unless muted.
/// </summary>
public class SubtitleClearEvent : GameEvent {
	
	public bool muteEvent = false;
	
	public SubtitleClearEvent() {

    }

    // Use this for initialization
    
    void Start()
	{
				
	}

    public override void Play()
    {
		if(!muteEvent)
		{
			LogicManager.InterfaceManager.Caption.Hide();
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

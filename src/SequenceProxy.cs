/*
 * Stands in for a Sequence prefab so callers can script it through ISequence before it exists.
 * CreateSequenceProxy finds or builds a named proxy under a shared group object. Later calls
 * lazily load and instantiate the prefab from Resources on first use. Play stores the caller's end
 * callback, defers the real start through Invoke, and relays the sequence's end back. If loading
 * failed, it reports the end at once with null arguments instead.
 */
using System;

/**
 * Manages Sequences instantiated at runtime.
 **/

using UnityEngine;

using Melnoro.Sequence;

[ExecuteInEditMode]

public class SequenceProxy : MonoBehaviour,  ISequence {
	
    private String sequenceName;
	
    private Sequence actualSequence;
    private SequenceEnded endDelegate;
	
    public SequenceProxy() {
    }

    /**
     * Creates a GameObject that can be used to instantiate Sequences at runtime.
     **/
    public static GameObject CreateSequenceProxy(string name) 
	{
        // The group is found by name, so all proxies share one parent object, and it is created
        // only the first time.
        GameObject groupGameObject = GameObject.Find("Sequence Proxy Group");
		
        if (groupGameObject == null) {
            groupGameObject = new GameObject("Sequence Proxy Group");
        }
		
        // An existing proxy with the same name is returned as is, so repeated calls for one
        // sequence reuse a single proxy and its loaded instance.
        GameObject proxyGameObject = GameObject.Find(name + " Proxy");
		
        if (proxyGameObject == null) 
		{
            proxyGameObject = new GameObject(name + " Proxy");
            proxyGameObject.transform.parent = groupGameObject.transform;
			
            SequenceProxy proxy = proxyGameObject.AddComponent<SequenceProxy>();
            proxy.SetName(name);
			
            return proxyGameObject;
        }
		
        return proxyGameObject;
    }

    public void SetName(string sequenceName) {
        this.sequenceName = sequenceName;
    }

    private void InitSequence() 
	{
        if (actualSequence == null) 
		{
            // The prefab must live under Resources/CinematicSequences and carry a Sequence
            // component; otherwise actualSequence stays null and the instance is destroyed.
            string path = "CinematicSequences/" + sequenceName;
            GameObject sequencePrefab = Resources.Load(path, typeof(GameObject)) as GameObject;
			
            if (sequencePrefab == null)
			{
                return;
            }
			
            GameObject instance = Instantiate(sequencePrefab) as GameObject;
            // Instantiate appends a clone suffix to the name, and resetting the name keeps the
            // instance under the prefab's own name.
            instance.name = sequencePrefab.name;
			
            Sequence sequence = instance.GetComponent<Sequence>();
			
            if (sequence != null) {
                actualSequence = sequence;
            } else {
                Destroy(instance);
            }

        }
    }


    public void Play(SequenceEnded endDelegate) {
        InitSequence();

        this.endDelegate = endDelegate;
        // Invoke with zero delay postpones the start until Unity next runs invoked methods,
        // instead of calling CallPlay directly.
        Invoke("CallPlay", 0);
    }

    /// <summary>
    /// Handed to the real sequence as its end handler, so endDelegate is read when the sequence
    /// ends, picking up the callback from the latest Play.
    /// </summary>
    private void SequenceEnded(object sender, EventArgs args) {
        if (endDelegate != null) {
            endDelegate(sender, args);
        }
    }

	private void CallPlay() 
	{
        if (actualSequence != null) {
            actualSequence.Play(SequenceEnded);
        }
		
        else 
		{
            Debug.LogError("SequenceProxy couldn't play " + sequenceName + " because it couldn't be loaded. Skipping.");
			
            // Callers waiting on the end callback still receive it, with null sender and args,
            // when the prefab could not be loaded.
            if (endDelegate != null) {
                endDelegate(null, null);
            }
        }
    }

    public void AddTrack(string name) {
        InitSequence();
        actualSequence.AddTrack(name);
    }

    public IEvent AddSwitchToCameraEvent(int trackIndex, Camera camera, string eventName, TimeSpan time, TimeSpan duration) {
        InitSequence();
        return actualSequence.AddSwitchToCameraEvent(trackIndex, camera, eventName, time, duration);
    }

    public IEvent AddDialogEvent(
		int trackIndex,
    	Guid lineUuid,
    	string lineID,
    	string text,
    	string eventName,
    	TimeSpan time,
    	TimeSpan duration,
    	string speaker) 
	{
        InitSequence();
        return actualSequence.AddDialogEvent(trackIndex, lineUuid, lineID, text, eventName, time, duration, speaker);
    }

    public Guid SequenceIdentifier {
        get {
            InitSequence();
            return actualSequence.SequenceIdentifier;
        }
        set {
            InitSequence();
            actualSequence.SequenceIdentifier = value;
        }
    }
	
}

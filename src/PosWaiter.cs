/*
 * Runs a callback after a delay through a MonoBehaviour's Invoke, passing the script node as
 * sender, then removes the helper object.
 */
using UnityEngine;

public class PosWaiter
{
	private PosScriptLogic logicNode;
	private System.EventHandler eventHandler;
	private float seconds;
	private GameObject go;
	private WaitAction waitAction;

	public PosWaiter(PosScriptLogic logicNode, System.EventHandler eventHandler, float seconds)
	{
		this.logicNode = logicNode;
		this.eventHandler = eventHandler;
		this.seconds = seconds;
		// Each waiter creates its own object to host the delayed call.
		this.go = new GameObject("Wait Thread");
		this.waitAction = go.AddComponent<WaitAction>();
	}

	public void Wait()
	{
		waitAction.TriggerAfterSeconds(logicNode, eventHandler, seconds);
	}
}

public class WaitAction : MonoBehaviour
{
	private PosScriptLogic logicNode;
	private System.EventHandler eventHandler;

	public void TriggerAfterSeconds(PosScriptLogic logicNode, System.EventHandler eventHandler, float seconds)
	{
		this.logicNode = logicNode;
		this.eventHandler = eventHandler;
		Invoke("Trigger", seconds);
	}

	private void Trigger()
	{
		if (eventHandler != null)
		{
			eventHandler(logicNode, null);
			// The helper object is destroyed only after a handler has run.
			Destroy(gameObject);
		}
	}
}

/*
 * Declares four message severities and two static Log entry points, one also taking a severity.
 */
using UnityEngine;

// Debug handler for MelnoroScript
public class PosScriptDebug : MonoBehaviour
{
	public enum Type
	{
		Message,
		Warning,
		Error,
		Debug,
	}
	
	public static void Log(string msgString) {
	}
	
	public static void Log(string msgString, Type msgType) {
	}
}

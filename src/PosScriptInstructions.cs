/*
 * Defines PosScript logic nodes for arithmetic and for setting values. Each class pairs an Out
 * property that returns true with one method that hands its result back through an out parameter.
 * FriendlyName and NodePath attributes attach labels, socket descriptions and a menu path to each
 * node. None of the methods keep state, so every result depends only on the inputs of that call.
 */
using UnityEngine;

[FriendlyName("Floats: A + B = C", "Adds floats.")]
[NodePath("Actions/Arithmetic")]
public class PosScriptAct_AddFloats : PosScriptLogic {
	
	/// <summary>
	/// Returns true unconditionally, with no check of the inputs or the result.
	/// </summary>
	public bool Out { 
		get {
			return true;
		}
	}
	
	[FriendlyName("Add")]
	public void Add(
	[FriendlyName("A", "The first input value.")] float A,
	[FriendlyName("B", "The second input value.")] float B,
	[FriendlyName("C", "The destination.")] out float Output) 
	{
		// The sum is rounded to single precision, so 0.1 + 0.2 does not give exactly 0.3.
		Output = A + B;
	}
}




[FriendlyName("Integers: A + B = C", "Adds integers.")]
[NodePath("Actions/Arithmetic")]
public class PosScriptAct_AddInts : PosScriptLogic {
	
	[AlwaysReturnTrue()]
	public bool Out { 
		get {
			return true;
		}
	}
	
	[FriendlyName("Add")]
	public void Add(
	[FriendlyName("A", "The first input value.")] int A,
	[FriendlyName("B", "The second input value.")] int B,
	[FriendlyName("C", "The destination.")] out int Output) 
	{
		// Plain int addition with no range check on the sum.
		Output = A + B;
	}
}




[FriendlyName("Floats: A over B = C", "Divides floats.")]
[NodePath("Actions/Arithmetic")]
public class PosScriptAct_DivFloats : PosScriptLogic {
	
	[AlwaysReturnTrue()]
	public bool Out { 
		get {
			return true;
		}
	}
	
	[FriendlyName("Divide")]
	public void Divide(
	[FriendlyName("A", "The first input value.")] float A,
	[FriendlyName("B", "The second input value.")] float B,
	[FriendlyName("C", "The destination.")] out float Output) 
	{ 
		// Negative zero compares equal to 0.0f, so it also takes the else branch.
		if(B != 0.0f) {
            Output = A / B;
        } else {
            // Positive whatever the sign of A: A = -5 with B = 0 yields float.MaxValue, and a
            // message is logged instead of a result.
            Output = float.MaxValue;
            Debug.Log("Divide by zero attempted! Using largest float instead.");
        }
	}
}




[FriendlyName("Integers: A over B = C", "Divides integers.")]
[NodePath("Actions/Arithmetic")]
public class PosScriptAct_DivInts : PosScriptLogic {
	
	[AlwaysReturnTrue()]
	public bool Out { 
		get {
			return true;
		}
	}
	
	[FriendlyName("Divide")]
	public void Divide(
	[FriendlyName("A", "The first input value.")] int A,
	[FriendlyName("B", "The second input value.")] int B,
	[FriendlyName("C", "The destination.")] out int Output) 
	{ 
		if(B != 0) {
            // Integer division truncates toward zero: 7 / 2 is 3 and -7 / 2 is -3.
            Output = A / B;
        } else {
            // A zero divisor yields 2147483647 for every A, and a message is logged instead of an
            // exception being raised.
            Output = int.MaxValue;
            Debug.Log("Divide by zero attempted! Using largest integer instead.");
        }
	}
}




[FriendlyName("Integers: rem(A over B) = C", "Mods integers.")]
[NodePath("Actions/Arithmetic")]
public class PosScriptAct_ModInts : PosScriptLogic {
	
	[AlwaysReturnTrue()]
	public bool Out { 
		get {
			return true;
		}
	}
	
	public void Mod(
	[FriendlyName("A", "The first input value.")] int A,
	[FriendlyName("B", "The second input value.")] int B,
	[FriendlyName("C", "The destination.")] out int Output) 
	{
		// The remainder takes the sign of A: 7 % 3 is 1, -7 % 3 is -1 and 7 % -3 is 1.
		Output = A % B;
	}
}



[FriendlyName("Floats: A * B = C", "Multiplies floats.")]
[NodePath("Actions/Arithmetic")]
public class PosScriptAct_MulFloats : PosScriptLogic {
	
	[AlwaysReturnTrue()]
	public bool Out { 
		get {
			return true;
		}
	}
	
	[FriendlyName("Multiply")]
	public void Multiply(
	[FriendlyName("A", "The first input value.")] float A,
	[FriendlyName("B", "The second input value.")] float B,
	[FriendlyName("C", "The destination.")] out float Output) 
	{
		// Single-precision product; very large inputs can round to infinity.
		Output = A * B;
	}
}




[FriendlyName("Integers: A * B = C", "Multiplies integers.")]
[NodePath("Actions/Arithmetic")]
public class PosScriptAct_MulInts : PosScriptLogic {
	
	[AlwaysReturnTrue()]
	public bool Out { 
		get {
			return true;
		}
	}
	
	[FriendlyName("Multiply")]
	public void Multiply(
	[FriendlyName("A", "The first input value.")] int A,
	[FriendlyName("B", "The second input value.")] int B,
	[FriendlyName("C", "The destination.")] out int Output) 
	{
		Output = A * B;
	}
}




[FriendlyName("Floats: A - B = C", "Subtracts floats.")]
[NodePath("Actions/Arithmetic")]
public class PosScriptAct_SubFloats : PosScriptLogic {
	
	[AlwaysReturnTrue()]
	public bool Out { 
		get {
			return true;
		}
	}
	
	[FriendlyName("Subtract")]
	public void Subtract(
	[FriendlyName("A", "The first input value.")] float A,
	[FriendlyName("B", "The second input value.")] float B,
	[FriendlyName("C", "The destination.")] out float Output) 
	{
		// The order matters: A = 3 and B = 5 gives -2.
		Output = A - B;
	}
}




[FriendlyName("Integers: A - B = C", "Subtracts integers.")]
[NodePath("Actions/Arithmetic")]
public class PosScriptAct_SubInts : PosScriptLogic {
	
	[AlwaysReturnTrue()]
	public bool Out { 
		get {
			return true;
		}
	}
	
	[FriendlyName("Subtract")]
	public void Subtract(
	[FriendlyName("A", "The first input value.")] int A,
	[FriendlyName("B", "The second input value.")] int B,
	[FriendlyName("C", "The destination.")] out int Output) 
	{
		// Computes A minus B, so swapping the sockets negates the result: 3 - 5 is -2, while 5 - 3
		// is 2.
		Output = A - B;
	}
}






[FriendlyName("Decrement Float", "Decrements a float.")]
[NodePath("Actions/Set Value")]
public class PosScriptAct_DecrementFloat : PosScriptLogic {
	
	[AlwaysReturnTrue()]
	public bool Out { 
		get {
			return true;
		}
	}
	
	[FriendlyName("In")]
	public void DecrementFloat(
	[FriendlyName("Input", "The input value.")] float inFloat,
	[FriendlyName("Output", "The output value.")] out float outFloat) 
	{
		// The input is passed by value, so only Output carries the lowered value back to the
		// graph.
		outFloat = inFloat - 1.0f;
	}
}




[FriendlyName("Decrement Int", "Decrements an integer.")]
[NodePath("Actions/Set Value")]
public class PosScriptAct_DecrementInt : PosScriptLogic {
	
	[AlwaysReturnTrue()]
	public bool Out { 
		get {
			return true;
		}
	}
	
	[FriendlyName("In")]
	public void DecrementInt(
	[FriendlyName("Input", "The input value.")] int inInteger,
	[FriendlyName("Output", "The output value.")] out int outInteger) 
	{
		// Returns one below the input; an input of 0 yields -1.
		outInteger = inInteger - 1;
	}
}




[FriendlyName("Increment Float", "Increments a float.")]
[NodePath("Actions/Set Value")]
public class PosScriptAct_IncrementFloat : PosScriptLogic {
	
	[AlwaysReturnTrue()]
	public bool Out { 
		get {
			return true;
		}
	}
	
	[FriendlyName("In")]
	public void IncrementFloat(
	[FriendlyName("Input", "The input value.")] float inFloat,
	[FriendlyName("Output", "The output value.")] out float outFloat) 
	{
		// At large magnitudes adding 1.0f can leave the value unchanged, e.g. 16777216f + 1.0f is
		// still 16777216f.
		outFloat = inFloat + 1.0f;
	}
}




[FriendlyName("Increment Int", "Increments an integer.")]
[NodePath("Actions/Set Value")]
public class PosScriptAct_IncrementInt : PosScriptLogic {
	
	[AlwaysReturnTrue()]
	public bool Out { 
		get {
			return true;
		}
	}
	
	[FriendlyName("In")]
	public void IncrementInt(
	[FriendlyName("Input", "The input value.")] int inInteger,
	[FriendlyName("Output", "The output value.")] out int outInteger) 
	{
		// Returns one above the input; only Output carries the raised value, and the input is left
		// as it was.
		outInteger = inInteger + 1;
	}
}





[FriendlyName("Set Bool", "Sets a boolean.")]
[NodePath("Actions/Set Value")]
public class PosScriptAct_SetBool : PosScriptLogic {
	
	[AlwaysReturnTrue()]
	public bool Out { 
		get { 
			return true; 
		}
	}
	
	[FriendlyName("Set")]
	public void Set([FriendlyName("Input", "The input value.")] bool Input, 
		[FriendlyName("Output", "The destination.")] out bool Output) {
		// Copies the input straight to the output with no conversion.
		Output = Input;
	}
}




[FriendlyName("Set Float", "Sets a float.")]
[NodePath("Actions/Set Value")]
public class PosScriptAct_SetFloat : PosScriptLogic {
	
	[AlwaysReturnTrue()]
	public bool Out { 
		get { 
			return true; 
		}
	}
	
	[FriendlyName("Set")]
	public void Set([FriendlyName("Input", "The input value.")] float Input, 
		[FriendlyName("Output", "The destination.")] out float Output) {
		// Copies the float unchanged, including NaN and infinities.
		Output = Input;
	}
}




[FriendlyName("Set Int", "Sets an integer.")]
[NodePath("Actions/Set Value")]
public class PosScriptAct_SetInt : PosScriptLogic {
	
	[AlwaysReturnTrue()]
	public bool Out { 
		get { 
			return true; 
		}
	}
	
	[FriendlyName("Set")]
	public void Set([FriendlyName("Input", "The input value.")] int Input, 
		[FriendlyName("Output", "The destination.")] out int Output) {
		// Copies the integer unchanged to the destination.
		Output = Input;
	}
}



[FriendlyName("Set String", "Sets a string.")]
[NodePath("Actions/Set Value")]
public class PosScriptAct_SetString : PosScriptLogic {
	
	[AlwaysReturnTrue()]
	public bool Out { 
		get { 
			return true; 
		}
	}
	
	[FriendlyName("Set")]
	public void Set([FriendlyName("Input", "The input value.")] string Input, 
		[FriendlyName("Output", "The destination.")] out string Output) {
		// Copies the reference, so a null Input gives a null Output.
		Output = Input;
	}
}

using UnityEngine;
using System;

#region Doxygen
/// <summary>
/// \ingroup LMIUtility
/// @{
/// </summary>
#endregion

/// <summary>
/// This class sets a custom path for the node in the context menu.
/// </summary>
[AttributeUsage( AttributeTargets.Class )]
public class NodePathAttribute : System.Attribute
{
    /// <summary>
    /// Holds the string that represents the path in the menu.
    /// </summary>
    public string Value;
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="v">The path for the node in the editor.</param>
    public NodePathAttribute( string v )
    {
       // The path decides where the node appears in the editor's context menu.
       Value = v;
    }
}

/// <summary>
/// Contains information about node's Copyright.
/// </summary>
[AttributeUsage( AttributeTargets.Class )]
public class NodeCopyrightAttribute : System.Attribute
{
    /// <summary>
    /// Copyright text.
    /// </summary>
    public string Value;
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="v">Copyright text.</param>
    public NodeCopyrightAttribute(string v)
    {
        Value = v;
    }
}

/// <summary>
/// Contains what string GUI should display for node tool tip.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class NodeToolTipAttribute : System.Attribute
{
    /// <summary>
    /// String to show as a tool tip.
    /// </summary>
    public string Value;
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="v">Tool tip for the node.</param>
    public NodeToolTipAttribute(string v)
    {
        Value = v;
    }
}

/// <summary>
/// Contains information about Author of the node.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class NodeAuthorAttribute : System.Attribute
{
    /// <summary>
    /// The name of the Author.
    /// </summary>
    public string Value;
    /// <summary>
    /// URL to some Author's website.
    /// </summary>
    public string URL;
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="v">Name of the Author.</param>
    /// <param name="u">URL to some Author's website.</param>
    public NodeAuthorAttribute(string v, string u)
    {
        Value = v;
        URL = u;
    }
}

/// <summary>
/// String that should be shown in "help" call in GUI.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class NodeHelpAttribute : System.Attribute
{
    /// <summary>
    /// Name of the help file.
    /// </summary>
    public string Value;
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="v">Help string.</param>
    public NodeHelpAttribute(string v)
    {
        Value = v;
    }
}

/// <summary>
/// Property path defines in which tab of the properties window node will be edited.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class NodePropertiesPathAttribute : System.Attribute
{
    /// <summary>
    /// Text to be shown
    /// </summary>
    public string Value;
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="v">Path to the properties.</param>
    public NodePropertiesPathAttribute(string v)
    {
        Value = v;
    }
}

/// <summary>
/// Description of the node in the InfoBox in the inspector.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class NodeDescriptionAttribute : System.Attribute
{
    /// <summary>
    /// Description text
    /// </summary>
    public string Value;
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="v">Description text to be displayed.</param>
    public NodeDescriptionAttribute(string v)
    {
        // Shown in the inspector info box for the node.
        Value = v;
    }
}

/// <summary>
/// An optimization used to find the PosNodeMaster instances of all PosNodes at startup.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class NodeAutoAssignMasterInstanceAttribute : System.Attribute
{
    /// <summary>
    /// Whether or not a Master Instance of the Node matching this type will be pushed to all instantiated PosNodes.
    /// This must be true to allow the use of PosNodeMaster.
    /// </summary>
    public bool Value;
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="value">Auto assign master instance?</param>
    public NodeAutoAssignMasterInstanceAttribute(bool value)
    {
        // Must be true for PosNodeMaster to be usable with this node type.
        Value = value;
    }
}

/// <summary>
/// This attribute is applied to each node in order to specify name and description of it to be shown in GUI.
/// </summary>
public class FriendlyNameAttribute : System.Attribute
{
    /// <summary>
    /// Holds the name of the node.
    /// </summary>
    public string Name;
    /// <summary>
    /// Holds the description for the node.
    /// </summary>
    public string Desc;
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="name">Name of the node.</param>
    public FriendlyNameAttribute(string name)
    {
        // Desc stays null when only a name is given.
        Name = name;
    }
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="name">Name of the node.</param>
    /// <param name="desc">Description for the node.</param>
    public FriendlyNameAttribute(string name, string desc)
    {
        Name = name;
        Desc = desc;
    }
}

/// <summary>
/// This attribute marks a socket so its state can be set from the inspector.
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
public class SocketStateAttribute : System.Attribute
{
    /// <summary>
    /// Visibility of the socket;
    /// </summary>
    public bool Visible;
    /// <summary>
    /// Mutability of the socket; locked sockets reject incoming connections;
    /// </summary>
    public bool Locked;
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="visible">Visibility.</param>
    /// <param name="locked">Mutability.</param>
    public SocketStateAttribute(bool visible, bool locked)
    {
        // A locked socket rejects incoming connections; visibility is independent of that.
        Visible = visible;
        Locked = locked;
    }
}

/// <summary>
/// This attribute marks a field or a property and defines its default value.
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
public class DefaultValueAttribute : System.Attribute
{
    /// <summary>
    /// Default value that will be set to a field.
    /// </summary>
    public object Default;
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="o">Default object.</param>
    public DefaultValueAttribute(object o)
    {
        // The value is stored as given; attribute arguments only allow constants, typeof and
        // arrays of those.
        Default = o;
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="t">Type of the field, property or variable</param>
    /// <param name="f">Float array representing primitive types, like Rect and Color (like new Rect(float, float, float, float)).</param>
    public DefaultValueAttribute(System.Type t, float[] f)
    {
        // Struct defaults cannot be attribute arguments, so they are built from a float array
        // whose length picks the constructor. For example, Color with {1, 0, 0} gives opaque red,
        // and with 4 values the fourth is alpha.
        if (t == typeof(Rect) && f.Length == 4)
        {
            Default = new Rect(
                f[0],
                f[1],
                f[2],
                f[3]
                );
        }
        else if (t == typeof(Color) && f.Length == 3)
        {
            Default = new Color(f[0], f[1], f[2]);
        }
        else if (t == typeof(Color) && f.Length == 4)
        {
            Default = new Color(f[0], f[1], f[2], f[3]);
        }
        else if (t == typeof(Vector2) && f.Length == 2)
        {
            Default = new Vector2(f[0], f[1]);
        }
        else if (t == typeof(Vector3) && f.Length == 2)
        {
            // With two values the missing components are zero, so {1, 2} becomes (1, 2, 0).
            Default = new Vector3(f[0], f[1]);
        }
        else if (t == typeof(Vector3) && f.Length == 3)
        {
            Default = new Vector3(f[0], f[1], f[2]);
        }
        else if (t == typeof(Vector4) && f.Length == 2)
        {
            Default = new Vector4(f[0], f[1]);
        }
        else if (t == typeof(Vector4) && f.Length == 3)
        {
            Default = new Vector4(f[0], f[1], f[2]);
        }
        else if (t == typeof(Vector4) && f.Length == 4)
        {
            Default = new Vector4(f[0], f[1], f[2], f[3]);
        }
        else
        {
			// An unsupported pair is only logged, and Default stays null.
			UnityEngine.Debug.LogError(string.Format("Unhandled DefaultValue type and float[] length pair {0} cannot have {1} parameters or the type isnt yet supported.", t, f.Length));
        }
    }
}

/// <summary>
/// Use this attribute to indicate that the value should be displayed as an asset path string
/// and provide an asset type for the string when a file find dialog is opened.
/// </summary>
[AttributeUsage(AttributeTargets.Parameter)]
public class AssetPathFieldAttribute : System.Attribute
{
    public AssetType AssetType;

    public AssetPathFieldAttribute(AssetType assetType)
    {
        // Decides which asset type the file dialog offers for this path string.
        this.AssetType = assetType;
    }
}

/// <summary>
/// Tells the visual script editor that the socket must have a link to be valid
/// </summary>
[AttributeUsage(AttributeTargets.Parameter)]
public class RequiresLinkAttribute : System.Attribute
{
    public RequiresLinkAttribute()
    {

    }
}

#region Doxygen
/// @}
#endregion

#region Deprecated

/// <summary>
/// Marks a member so the visual scripting editor assumes its driving it.
/// </summary>
[AttributeUsage( AttributeTargets.Method )]
public class DrivenAttribute : System.Attribute
{
    public DrivenAttribute()
    {
    }
}
/// <summary>
/// Marks a node as a ScriptComponent.
/// </summary>
[AttributeUsage( AttributeTargets.Class )]
public class NodeBindAsComponentAttribute : System.Attribute
{
    public NodeBindAsComponentAttribute()
    {
    }
}

[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
public class AlwaysReturnTrueAttribute : System.Attribute
{
    public AlwaysReturnTrueAttribute()
    {
    }
}

#endregion

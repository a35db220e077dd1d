// Stand-in for the Unity engine: Behaviour, a component that can be enabled and disabled.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool enabledFlag = true;

		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (enabledFlag == value)
				{
					return;
				}
				enabledFlag = value;
				MonoBehaviour behaviour = this as MonoBehaviour;
				if (!ReferenceEquals(behaviour, null))
				{
					Messages.EnabledChanged(behaviour);
				}
			}
		}
	}
}

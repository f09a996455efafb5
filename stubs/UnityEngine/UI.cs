// Stand-in for the Unity engine's UI: texts and buttons that hold their state.
namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text;
	}

	public class Button : Behaviour
	{
		public bool interactable = true;
	}
}

using UnityEngine;

namespace PRIDALIN
{
	/// <summary>
	/// The engine input behind one switch. While enabled is false no button, key or touch reaches
	/// the scripts; the pointer position still does.
	/// </summary>
	public static class InputX
	{
		public static bool enabled = true;

		public static Vector3 mousePosition
		{
			get{ return Input.mousePosition;}
		}

		public static Touch[] touches
		{
			get{ return enabled ? Input.touches : new Touch[0];}
		}

		public static bool GetMouseButton(int button)
		{
			return enabled && Input.GetMouseButton(button);
		}

		public static bool GetMouseButtonDown(int button)
		{
			return enabled && Input.GetMouseButtonDown(button);
		}

		public static bool GetMouseButtonUp(int button)
		{
			return enabled && Input.GetMouseButtonUp(button);
		}

		public static bool GetKey(KeyCode key)
		{
			return enabled && Input.GetKey(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return enabled && Input.GetKeyDown(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return enabled && Input.GetKeyUp(key);
		}
	}
}

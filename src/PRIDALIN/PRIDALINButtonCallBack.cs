using UnityEngine;

namespace PRIDALIN
{
	/// <summary>
	/// Colours an ads-screen button while it is held: the active colour on press, the normal colour
	/// on release.
	/// </summary>
	public class PRIDALINButtonCallBack : MonoBehaviour
	{
		public void C_OnMouseDown()
		{
			SetColor(PRIDALINAdsScreen._ActiveColor);
		}

		public void C_OnMouseUp()
		{
			SetColor(PRIDALINAdsScreen._NormalColor);
		}

		void SetColor(Color color)
		{
			Renderer buttonRenderer = GetComponent<Renderer>();
			if (buttonRenderer)
				buttonRenderer.material.color = color;
		}
	}
}

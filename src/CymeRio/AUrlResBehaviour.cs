/*
 * Web-link content: when the target is found it shows its icon and vibrates unless a dialog is
 * open. Its action and web view callback do nothing.
 */
namespace CymeRio
{
	using UnityEngine;

	public class AUrlResBehaviour : AResBehaviour
	{

		public override void OnImageTargetFound(CymeRioImageTargetBehaviour behaviour) {
			iconSprite.show ();
			if (!UIButtonMgr.isInDialogMode) {
				Handheld.Vibrate ();
			}
		}

		public override void OnImageTargetLost(CymeRioImageTargetBehaviour behaviour) {
		}

		/// <summary>
		/// Declared with new rather than override, so calls made through an AResBehaviour or IARes
		/// reference reach the base method instead of this one.
		/// </summary>
		public new void OnQRcodeTargetFound(CymeRioImageTargetBehaviour behaviour, string codeText) {
		}

		public void OnQRcodeTargetLost(CymeRioImageTargetBehaviour behaviour) {
		}

		public override void doAction ()
		{
		}

		public void whenCallBackOnWebView (UniWebView webView, int state, string url, string errormsg) {
			if (state == 3) {
			}
		}

	}
}

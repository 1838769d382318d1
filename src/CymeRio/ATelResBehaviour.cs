/*
 * Places a phone call through the host app: when the target is found the icon is shown, with a
 * vibration unless a dialog is open, and doAction sends a tel message carrying the current item's
 * data.
 */
namespace CymeRio
{
	using UnityEngine;
	using LitJson;

	public class ATelResBehaviour : AResBehaviour
	{
		public override void OnImageTargetFound(CymeRioImageTargetBehaviour behaviour) {
			iconSprite.show ();
			if (!UIButtonMgr.isInDialogMode) {
				Handheld.Vibrate ();
			}
		}

		public override void OnImageTargetLost(CymeRioImageTargetBehaviour behaviour) {
		}

		public override void OnQRcodeTargetFound(CymeRioImageTargetBehaviour behaviour, string codeText) {
		}

		public override void doAction ()
		{
			UnityMessage m = new UnityMessage ();
			m.action = "tel";
			m.data = getCurrentItem ().data;
			DeviceConnector.unitySendData2Device(m);
		}
}
}

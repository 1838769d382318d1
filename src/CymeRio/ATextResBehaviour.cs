/*
 * Shows the current item's data as a text hint when its action runs. When the target is found it
 * shows its icon and vibrates unless a dialog is open.
 */
namespace CymeRio
{
	public class ATextResBehaviour : AResBehaviour
	{
		public override void OnImageTargetFound(CymeRioImageTargetBehaviour behaviour) {
			iconSprite.show ();
			if (!UIButtonMgr.isInDialogMode) {
				UnityEngine.Handheld.Vibrate ();
			}
		}

		public override void OnImageTargetLost(CymeRioImageTargetBehaviour behaviour) {
		}

		public override void OnQRcodeTargetFound(CymeRioImageTargetBehaviour behaviour, string codeText) {
			if (behaviour.isImageFound) {
				return;
			}
		}

		public void onARDialogClose () {
			// Removes itself from the dialog-close event, so each subscription fires at most once.
			UIButtonMgr.eventOnARDialogClose -= onARDialogClose;
		}

		#region IARes implementation

		public override void doAction ()
		{
			Util.hint(this.getCurrentItem().data, 3);
		}

		#endregion
	}
}

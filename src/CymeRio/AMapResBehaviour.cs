/*
 * Map resource: finding the target stores it, shows the icon and vibrates unless a dialog is open;
 * doAction opens the current item's url with an rid parameter in the in-app web view.
 */
using UnityEngine;
using LitJson;

namespace CymeRio
{
	public class AMapResBehaviour : AResBehaviour
	{
		private CymeRioImageTargetBehaviour rimgBH;

		public override void OnImageTargetFound (CymeRioImageTargetBehaviour behaviour)
		{
			rimgBH = behaviour;

			iconSprite.show();
			
			if(!UIButtonMgr.isInDialogMode){
				Handheld.Vibrate();
			}
		}
		
		public override void OnImageTargetLost (CymeRioImageTargetBehaviour behaviour)
		{
		}
		
		public override void OnQRcodeTargetFound(CymeRioImageTargetBehaviour behaviour,string codeText) {
		}

		public override void doAction ()
		{
			var url = getCurrentItem().data;
			url = Util.addURLParam(url,"rid",rimgBH.rimage.uid);
			Util.openUrlInUnity(url, null, null,null, string.Empty, string.Empty,false);
		}
	}
}

/*
 * Opens the web page linked to a recognised image. When the target is found, autoplay items open
 * at once and other items show their icon. When the target is lost, the page opens if this is the
 * target's only child and no dialog, fast view or exit is in progress. Opening pauses any audio
 * resource on the same target and adds the target's uid as the rid URL parameter.
 */
using System;
using EasyAR;
using UnityEngine;

namespace CymeRio
{
    public class AWebResBehaviour : AResBehaviour
    {

        private AAudioResBehaviour aaudio;

        private CymeRioImageTargetBehaviour rimgBH;
        

        public override void OnImageTargetFound(CymeRioImageTargetBehaviour behaviour)
        {
            rimgBH = behaviour;

            if (this.aaudio == null && rimgBH.hasARes("audio"))
            {
                this.aaudio = rimgBH.getARes<AAudioResBehaviour>("audio").setIsAssiter(true);
            }
            
            if ("autoplay".Equals(this.getCurrentItem().action))
            {
                this.doAction();
            }
            else
            {
                this.iconSprite.show();
            }
            
           if(!UIButtonMgr.isInDialogMode)
                Handheld.Vibrate();
        }
        
        public override void OnImageTargetLost(CymeRioImageTargetBehaviour behaviour)
        {
        
            // doAction reads rimgBH, so the target must have been found at least once before it is
            // lost.
            if (rimgBH.transform.childCount == 1 && !UIButtonMgr.isInDialogMode&&!Config.isFastView
                                      && !Config.exiting)
            {
                this.doAction();
            }

        }

        public override void OnQRcodeTargetFound(CymeRioImageTargetBehaviour behaviour, string codeText)
        {
        }
        public override void doAction()
        {
            if (this.aaudio != null)
            {
                this.aaudio.musicPause();
            }

             string url = this.getCurrentItem().data;
             url = Util.addURLParam(url, "rid", rimgBH.rimage.uid);
            Util.openUrlInUnity(url, null,null,null);
        }
    }
}

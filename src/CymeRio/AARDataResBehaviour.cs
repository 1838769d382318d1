using UnityEngine;
using UnityEngine.SceneManagement;

namespace CymeRio
{
    public class AARDataResBehaviour : AResBehaviour
    {

        public override void OnImageTargetFound(CymeRioImageTargetBehaviour behaviour)
        {

           string data = getCurrentItem().data;
           if (string.IsNullOrEmpty(data)){
                return;
           }
           if ( data.StartsWith("ardata://")){
                string uid = data.Substring(9);
                // An id already in Util.loadedMap returns here, before the request, hint and
                // vibration.
                if ( Util.loadedMap.Contains(uid)){
                    return;
                }
                Util.getARData(uid, null, null);
                Util.hint("成功识别资源", 3f);
                Handheld.Vibrate();
            }
        }

        public override void OnImageTargetLost(CymeRioImageTargetBehaviour behaviour)
        {

        }


        public override void OnQRcodeTargetFound(CymeRioImageTargetBehaviour behaviour, string codeText)
        {

        }

        public override void doAction()
        {

        }

    }
}

using UnityEngine;
using UnityEngine.SceneManagement;

namespace CymeRio
{
    public class AARDataResBehaviour : AResBehaviour
    {

        public override void OnImageTargetFound(CymeRioImageTargetBehaviour behaviour)
        {

           string param = getCurrentItem().data;
           if (string.IsNullOrEmpty(param)){
                return;
           }
           if ( param.StartsWith("ardata://")){
                string val = param.Substring(9);
                if ( Util.loadedMap.Contains(val)){
                    return;
                }
                Util.getARData(val, null, null);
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

/*
 * Contract for one AR display item: return its GameObject, accept an RImage and an
 * IconSpriteBehaviour, react to image targets found or lost, QR codes with their text and dialog
 * clicks, and drive a percent indicator with an optional hint.
 */
using UnityEngine;
namespace CymeRio
{
    /// <summary>
    /// 单个AR展示类型的接口
    /// </summary>
	public interface IARes
	{

        GameObject getSelf();//获取展示物体对象
        void setRImage(RImage r);
        void doAction();//当识别精灵图后，执行动画表演
        void setIconSprite(IconSpriteBehaviour iconSprite);
        void OnImageTargetFound(CymeRioImageTargetBehaviour behaviour);
        void OnImageTargetLost(CymeRioImageTargetBehaviour behaviour);
        void OnQRcodeTargetFound(CymeRioImageTargetBehaviour behaviour, string codeText);
        void OnDialogButtonClick(CymeRioImageTargetBehaviour behaviour);

        void setPercentActive(bool toActive);
        void setPercentText(float percentFloat,string hint= "");
    }
}

/*
 * A serializable message that pairs an action type with its string data.
 */
namespace CymeRio{

    [System.Serializable]//序列化结构
	public class UnityMessage {
	    public string action;//消息类型
		public string data;//消息数据
	    
	}
}

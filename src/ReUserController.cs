/*
 * Fills a scanned AR scene with per-user content from the server. Start climbs the parent chain
 * once to find the resource id ruid. A public userAction call then posts the user id, ruid, asset
 * bundle name and method name to /show/app/scan/userAction. Its callback parses the JSON reply and
 * routes each data field to the matching text, sprite, animator or toggle slot through the small
 * set helpers. The parameterless call applies every slot, the Level overload only one group. Start
 * must have run before userAction, otherwise ruid is still the empty string.
 */
using UnityEngine;
using CymeRio;
using LitJson;
using System;


public class ReUserController : MonoBehaviour {

    /// <summary>
    /// When true, userAction builds a canned reply and passes it together with this flag to
    /// Util.post.
    /// </summary>
    public bool isDebug = false;

    public string assetbunleName;//资源名称
    public string methodName = "userAction";//请求方法
    /// <summary>
    /// Set once by Start; it becomes null if no matching ancestor is found.
    /// </summary>
    private string ruid = string.Empty;//请求相关的内容

    //文本框
    public TextMesh text1;
    public TextMesh text2;
    public TextMesh text3;
    public TextMesh text4;
    public TextMesh text5;
    public TextMesh text6;
    //精灵
    public SpriteRenderer sprite1;
    public SpriteRenderer sprite2;
    public SpriteRenderer sprite3;
    public SpriteRenderer sprite4;
    public SpriteRenderer sprite5;
    public SpriteRenderer sprite6;
    //动画
    public Animator anim1;
    public Animator anim2;
    public Animator anim3;
    public Animator anim4;
    public Animator anim5;
    //激活或失活
    public GameObject actUnAct1;
    public GameObject actUnAct2;
    public GameObject actUnAct3;
    public GameObject actUnAct4;
    public GameObject actUnAct5;
    public GameObject actUnAct6;
    //精灵
    public Sprite[] sprites;

	// Use this for initialization
	void Start () {
        // The search starts at the parent, not at this object. Each step first tests whether the
        // ancestor sits directly under an object named allARdata and, if so, takes its name. Only
        // otherwise does it look on that ancestor for an AResBehaviour and take its rimage.uid.
        // Reaching the root leaves ruid null.
        Transform tran = this.transform.parent;
        while (true)
        {
            if (tran == null)
            {
                ruid = null;
                break;
            }
            if (tran.parent != null && tran.parent.name.Equals("allARdata"))
            {
                ruid = tran.name;
                break;
            }
            else
            {
                var resBehaviour = tran.GetComponent<AResBehaviour>();
                if (resBehaviour != null)
                {
                    ruid = resBehaviour.rimage.uid;
                    break;
                }
                tran = tran.parent;
            }
        }
	}
	
	// Update is called once per frame
	void Update () {
	}

    private void setText(TextMesh text, String val)
    {
        // An unassigned or destroyed TextMesh converts to false, so missing slots are skipped; a
        // null val is still written to an assigned one.
        if (text)
        {
            text.text = val;
        }
    }

    private void setSprite(SpriteRenderer sprite, int index)
    {
        // Index 0 and anything at or beyond sprites.Length are ignored, so sprites[0] is never
        // shown. With three sprites, index 2 shows sprites[2] and index 3 changes nothing.
        if (sprite && index > 0 && index < sprites.Length)
        {
            sprite.sprite = sprites[index];
        }
    }
    //设置激活或者失活
    private void setActOrUnAct(GameObject obj, String val)
    {
        // Missing or empty values leave the object as it is; only the exact, case-sensitive words
        // active and unactive have an effect.
        if (String.IsNullOrEmpty(val))
        {
            return;
        }
        if (obj)
        {
            if ("active".Equals(val)) {
				obj.SetActive (true);
            }
			else if ("unactive".Equals (val)) {
				obj.SetActive (false);
			}
        }
    }

    //播放动画
    private void playAnim(Animator anim, JsonData list)
    {
        if (list == null)
        {
            return;
        }
        if (anim)
        {
            // An array reply plays each state name in array order, first passing it to Util.hint
            // with 3; a single value is played directly.
            if (list.IsArray) {
                for (int i = 0; i < list.Count; i++) {
                    Util.hint(list[i].ToString(), 3);
                    anim.Play(list[i].ToString());
                }
            }else{
                anim.Play(list.ToString());
            }
        }
    }

    /**
     * 请求方法
     */

    public void userAction() {
        // Request payload; ruid is the value Start found, so it may be null.
        var dict = new {
            useruid = Config.useruid,
            ruid = ruid,
            assetbundlename = assetbunleName,
            methodname = methodName
        };

        var result = string.Empty;

        //要使用该方法调试程序，请将isDebug设为true
        if (isDebug) { 
            // The sample reply sets text1 to 123, shows actUnAct1 and actUnAct3, and hides
            // actUnAct2.
            var data = new
            {
                text1 = "123",
                actUnAct1 = "active",
                actUnAct2 = "unactive",
                actUnAct3 = "active"
            };
            var ret = new {
                state = "ok",
                data = data
            };
            result = JsonMapper.ToJson(ret);
        }

        Util.post("/show/app/scan/userAction",dict,(state, txtResult, data)=>{
            // Only callback state 1 is parsed, and only a reply whose state field is ok is
            // applied; anything else leaves the scene untouched.
            if (state == 1)
            {
                JsonData ret = JsonMapper.ToObject(txtResult);
                if ("ok".Equals(Util.PSTR(ret, "state")))
                {
                    setText(text1,Util.PSTR(ret, "data.text1"));
                    setText(text2,Util.PSTR(ret, "data.text2"));
                    setText(text3,Util.PSTR(ret, "data.text3"));
                    setText(text4,Util.PSTR(ret, "data.text4"));
                    setText(text5,Util.PSTR(ret, "data.text5"));
                    setText(text6,Util.PSTR(ret, "data.text6"));

                    setSprite(sprite1,Util.PINT(ret, "data.spriteindex1"));
                    setSprite(sprite2,Util.PINT(ret, "data.spriteindex2"));
                    setSprite(sprite3,Util.PINT(ret, "data.spriteindex3"));
                    setSprite(sprite4,Util.PINT(ret, "data.spriteindex4"));
                    setSprite(sprite5,Util.PINT(ret, "data.spriteindex5"));
                    setSprite(sprite6,Util.PINT(ret, "data.spriteindex6"));

                    // Only anim1 to anim3 are driven here; anim4 and anim5 are reached only
                    // through the Level overload, and there is no animator slot 6.
                    playAnim(anim1,Util.PLIST(ret, "data.anim1"));
                    playAnim(anim2,Util.PLIST(ret, "data.anim2"));
                    playAnim(anim3,Util.PLIST(ret, "data.anim3"));
					setActOrUnAct(actUnAct1,Util.PSTR(ret, "data.actUnAct1"));
                    setActOrUnAct(actUnAct2,Util.PSTR(ret, "data.actUnAct2"));
                    setActOrUnAct(actUnAct3,Util.PSTR(ret, "data.actUnAct3"));
                    setActOrUnAct(actUnAct4,Util.PSTR(ret, "data.actUnAct4"));
                    setActOrUnAct(actUnAct5,Util.PSTR(ret, "data.actUnAct5"));
                    setActOrUnAct(actUnAct6,Util.PSTR(ret, "data.actUnAct6"));
                }
            }
        },isDebug,result);
    }
        //多次发送请求
    public void userAction(int  Level) {
        // Sends the same request as userAction(), but the callback applies only the slot group
        // numbered Level, from 1 to 5. Any other Level, including 6, changes nothing.
        var dict = new
        {
            useruid = Config.useruid,
            ruid = ruid,
            assetbundlename = assetbunleName,
            methodname = methodName
        };

        var result = string.Empty;

        //要使用该方法调试程序，请将isDebug设为true
        if (isDebug)
        {
            var data = new
            {
                text1 = "123",
                actUnAct1 = "active",
                actUnAct2 = "unactive",
                actUnAct3 = "active"
            };
            var ret = new
            {
                state = "ok",
                data = data
            };
            result = JsonMapper.ToJson(ret);
        }

        Util.post("/show/app/scan/userAction", dict, (state, txtResult, data) =>
        {
            // Each branch reparses the reply, but Level is fixed for the call, so at most one
            // branch runs. For example, Level 3 applies text3, spriteindex3, anim3 and actUnAct3.
            if (state == 1 && Level == 1)
            {
                JsonData ret = JsonMapper.ToObject(txtResult);
                if ("ok".Equals(Util.PSTR(ret, "state")))
                {
                    setText(text1, Util.PSTR(ret, "data.text1"));
                    setSprite(sprite1, Util.PINT(ret, "data.spriteindex1"));
                    playAnim(anim1,Util.PLIST(ret, "data.anim1"));
                    setActOrUnAct(actUnAct1, Util.PSTR(ret, "data.actUnAct1"));

                }
            }
            if (state == 1 && Level == 2)
            {
                JsonData ret = JsonMapper.ToObject(txtResult);
                if ("ok".Equals(Util.PSTR(ret, "state")))
                {
                    setText(text2, Util.PSTR(ret, "data.text2"));
                    setSprite(sprite2, Util.PINT(ret, "data.spriteindex2"));
                    playAnim(anim2, Util.PLIST(ret, "data.anim2"));
                    setActOrUnAct(actUnAct2, Util.PSTR(ret, "data.actUnAct2"));

                }
            }
            if (state == 1 && Level == 3)
            {
                JsonData ret = JsonMapper.ToObject(txtResult);
                if ("ok".Equals(Util.PSTR(ret, "state")))
                {
                    setText(text3, Util.PSTR(ret, "data.text3"));
                    setSprite(sprite3, Util.PINT(ret, "data.spriteindex3"));
                    playAnim(anim3, Util.PLIST(ret, "data.anim3"));
                    setActOrUnAct(actUnAct3, Util.PSTR(ret, "data.actUnAct3"));

                }
            }
            if (state == 1 && Level == 4)
            {
                JsonData ret = JsonMapper.ToObject(txtResult);
                if ("ok".Equals(Util.PSTR(ret, "state")))
                {
                    setText(text4, Util.PSTR(ret, "data.text4"));
                    setSprite(sprite4, Util.PINT(ret, "data.spriteindex4"));
                    playAnim(anim4, Util.PLIST(ret, "data.anim4"));
                    setActOrUnAct(actUnAct4, Util.PSTR(ret, "data.actUnAct4"));

                }
            }
            if (state == 1 && Level == 5)
            {
                JsonData ret = JsonMapper.ToObject(txtResult);
                if ("ok".Equals(Util.PSTR(ret, "state")))
                {
                    setText(text5, Util.PSTR(ret, "data.text5"));
                    setSprite(sprite5, Util.PINT(ret, "data.spriteindex5"));
                    playAnim(anim5, Util.PLIST(ret, "data.anim5"));
                    setActOrUnAct(actUnAct5, Util.PSTR(ret, "data.actUnAct5"));

                }
            }
        }, isDebug, result);
    }
}

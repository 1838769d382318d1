/*
 * Sends a user-action request for this object and applies the server's reply to its scene objects.
 * Start walks up the parents once to find the resource id. userAction can then be called at any
 * time: it posts the user id, that resource id, assetbunleName and methodName. If the reply's
 * state is "ok", it fills text meshes, sprite renderers, animators and toggled objects from the
 * fields under "data". The helpers skip any reference left unassigned.
 */
using CymeRio;
using LitJson;
using UnityEngine;

public class UserController : MonoBehaviour
{
    public bool isDebug = false;

    /// <summary>
    /// 动画地址(也作为用户行为的视图id)
    /// </summary>
    public string assetbunleName;

    public TextMesh text1;
    public TextMesh text2;
    public TextMesh text3;
    public TextMesh text4;
    public TextMesh text5;
    public TextMesh text6;

    public SpriteRenderer sprite1;
    public SpriteRenderer sprite2;
    public SpriteRenderer sprite3;
    public SpriteRenderer sprite4;
    public SpriteRenderer sprite5;
    public SpriteRenderer sprite6;

    public Animator anim1;
    public Animator anim2;
    public Animator anim3;

    public GameObject actUnAct1;
    public GameObject actUnAct2;
    public GameObject actUnAct3;
    public GameObject actUnAct4;
    public GameObject actUnAct5;
    public GameObject actUnAct6;



    /// <summary>
    /// The "data.spriteindexN" values in the reply are indexes into this pool.
    /// </summary>
    public Sprite[] sprites;

    public string methodName = "userAction";

    /// <summary>
    /// Resource id sent with each request; set by Start, and null when no ancestor supplies one.
    /// </summary>
    private string ruid = string.Empty;

    // Use this for initialization
    void Start()
    {
        // The search starts at the parent. Going up, the first match wins: either an ancestor
        // whose own parent is named "allARdata", which supplies its name, or an ancestor with an
        // AResBehaviour, which supplies its rimage.uid.
        Transform tr = this.transform.parent;
        while(tr != null)
        {
            if(tr.parent != null && tr.parent.name.Equals("allARdata"))
            {
                ruid = tr.name;
                break;
            }
            AResBehaviour resBehaviour = tr.GetComponent<AResBehaviour>();
            if(resBehaviour != null)
            {
                ruid = resBehaviour.rimage.uid;
                break;
            }
            tr = tr.parent;
        }
        // tr is null here only when the loop passed the root without a match.
        if (tr == null)
        {
            ruid = null;
        }

    }

    // Update is called once per frame
    void Update()
    {

    }

    private void setText(TextMesh text, string val)
    {
        if (text)
        {
            text.text = val;
        }
    }

    private void setSprite(SpriteRenderer sprite, int index)
    {
        if (sprite)
        {
            // Index 0 and out-of-range indexes leave the current sprite unchanged; with 4 sprites,
            // index 3 is applied but 0 and 4 are not.
            if (index > 0 && index < this.sprites.Length)
            {
                sprite.sprite = this.sprites[index];
            }
        }
    }

    private void setActOrUnAct(GameObject obj, string val)
    {
        // Only the exact strings "active" and "unactive" change the object; any other value leaves
        // its state as it is.
        if (string.IsNullOrEmpty(val))
        {
            return;
        }
        if (obj)
        {
            if ("active".Equals(val))
            {
                obj.SetActive(true);
            }
            else if ("unactive".Equals(val))
            {
                obj.SetActive(false);
            }
        }
    }

    private void playAnim(Animator anim, JsonData list)
    {
        if(list == null)
        {
            return;
        }
        if (anim)
        {
            // For an array, Play is called once per element in order, and each name is first shown
            // through Util.hint; any other value is played as a single state name.
            if (list.IsArray)
            {
                for (var x = 0; x < list.Count; x++)
                {
                    Util.hint(list[x].ToString(), 3);
                    anim.Play(list[x].ToString());
                }
            }
            else
            {
                anim.Play(list.ToString());
            }
        }
    }

    public void userAction()
    {
        // Request body for Util.post; times carries methodName.
        var jsonSend = new
        {
            uid = Config.useruid, // user id
            ruid = ruid, // resource id
            assetbunleName = assetbunleName, // action id
            times = this.methodName
        };

        string demo = string.Empty;
        // In debug mode a canned reply with state "ok" is serialized and passed to Util.post
        // together with isDebug.
        if (this.isDebug)
        {
            var dataDemo = new
            {//demo
                text1 = "abc",
                sys_hold_spirit = false,
                sys_hold_star = false,
                sys_hold_up_down = true,
            };

            var demoObj = new
            {
                state = "ok",
                data = dataDemo
            };

            demo = JsonMapper.ToJson(demoObj);
        }
        
        Util.post("/show/app/scan/userAction", jsonSend, delegate (int state, string txtResult, JsonData data)
        {
            // The reply is applied only when the callback state is 1 and the parsed "state" field
            // equals "ok"; txtResult is parsed again rather than using data.
            if (state == 1)
            {
                var json = JsonMapper.ToObject(txtResult);
                if ("ok".Equals(Util.PSTR(json, "state")))
                {
                    this.setText(this.text1, Util.PSTR(json, "data.text1"));
                    this.setText(this.text2, Util.PSTR(json, "data.text2"));
                    this.setText(this.text3, Util.PSTR(json, "data.text3"));
                    this.setText(this.text4, Util.PSTR(json, "data.text4"));
                    this.setText(this.text5, Util.PSTR(json, "data.text5"));
                    this.setText(this.text6, Util.PSTR(json, "data.text6"));

                    this.setSprite(this.sprite1, Util.PINT(json, "data.spriteindex1"));
                    this.setSprite(this.sprite2, Util.PINT(json, "data.spriteindex2"));
                    this.setSprite(this.sprite3, Util.PINT(json, "data.spriteindex3"));
                    this.setSprite(this.sprite4, Util.PINT(json, "data.spriteindex4"));
                    this.setSprite(this.sprite5, Util.PINT(json, "data.spriteindex5"));
                    this.setSprite(this.sprite6, Util.PINT(json, "data.spriteindex6"));


                    this.playAnim(anim1, Util.PLIST(json, "data.anim1"));
                    this.playAnim(anim2, Util.PLIST(json, "data.anim2"));
                    this.playAnim(anim3, Util.PLIST(json, "data.anim3"));


                    this.setActOrUnAct(actUnAct1, Util.PSTR(json, "data.actUnAct1"));
                    this.setActOrUnAct(actUnAct2, Util.PSTR(json, "data.actUnAct2"));
                    this.setActOrUnAct(actUnAct3, Util.PSTR(json, "data.actUnAct3"));
                    this.setActOrUnAct(actUnAct4, Util.PSTR(json, "data.actUnAct4"));
                    this.setActOrUnAct(actUnAct5, Util.PSTR(json, "data.actUnAct5"));
                    this.setActOrUnAct(actUnAct6, Util.PSTR(json, "data.actUnAct6"));
                }
            }
        }, this.isDebug, demo);

    }
}

/*
 * Spawns a particle effect under a given object from a JSON parameter string and destroys it after
 * a delay. createPraticle reads the "particle" section and filters by show mode. cloneParticle
 * then picks a prefab from the scene instance, places the clone and schedules its removal. A
 * static map keyed by ruid records which ids have already produced a clone, so "once" gives at
 * most one clone per ruid.
 */
using EasyAR;
using LitJson;
using UnityEngine;

public class ParticleUtil : MonoBehaviour
{
    public ParticleSystem DropPrefab;

    public ParticleSystem FlowerPrefab;
    public ParticleSystem StarPrefab;
    public ParticleSystem FireflyPrefab;

    /// <summary>
    /// Set in Awake. getSrc reads prefabs through it, so a ParticleUtil must have awoken in the
    /// scene before the static calls run.
    /// </summary>
    static ParticleUtil instance;

    void Awake()
    {
        instance = this;
    }

    static HashMap<bool> showedParticleMap = new HashMap<bool>();

    public static void createPraticle(string ruid,GameObject gb,string paramstr)
    {
        if (string.IsNullOrEmpty(ruid))return;

        JsonData data = CymeRio.Util.jsonStr2Obj(paramstr);
        data = CymeRio.Util.PROP(data, "particle");

        bool hasParticle = CymeRio.Util.PBOOL(data, "hasparticle");
        if (!hasParticle) return;
        string showmode = CymeRio.Util.PSTR(data, "showmode");
        // isshowed becomes true only after cloneParticle puts true for this ruid.
        bool isshowed = showedParticleMap.getOrSetInit(ruid, (key) => { return false; });
        // Show modes other than "once" and "always" spawn nothing.
        if (showmode == "once")
        {
            if (isshowed)return;
            cloneParticle(ruid, gb, data);
        }
        else if (showmode == "always")
        {
            cloneParticle(ruid, gb, data);
        }
    }

    static void cloneParticle(string ruid, GameObject gb,JsonData d)
    {
        string from = CymeRio.Util.PSTR(d, "from");
        int id = CymeRio.Util.PINT(d, "id");
        bool isnewpos = CymeRio.Util.PBOOL(d, "newpos");
        float duration = CymeRio.Util.PFLOAT(d, "duration");

        JsonData p = CymeRio.Util.PROP(d, "position");
        JsonData r = CymeRio.Util.PROP(d, "rotation");
        JsonData s = CymeRio.Util.PROP(d, "scale");

        ParticleSystem clone = null;

        ParticleSystem src = null;
        src = getSrc(from, id);
        if (src == null) return;

        // The clone is parented to gb, so the position, rotation and scale set below are local to
        // gb.
        clone = GameObject.Instantiate(src, gb.transform);
        Vector3 pos=Vector3.zero;
        Quaternion rot=Quaternion.identity;
        Vector3 scale=Vector3.zero;

        // With newpos, the transform comes from the position, rotation (Euler degrees) and scale
        // objects. Otherwise the clone copies the prefab's local transform.
        if (isnewpos)
        {
            pos = new Vector3(CymeRio.Util.PFLOAT(p, "x"), CymeRio.Util.PFLOAT(p, "y"), CymeRio.Util.PFLOAT(p, "z"));
            rot = Quaternion.Euler(new Vector3(CymeRio.Util.PFLOAT(r, "x"), CymeRio.Util.PFLOAT(r, "y"), CymeRio.Util.PFLOAT(r, "z")));
            scale = new Vector3(CymeRio.Util.PFLOAT(s, "x"), CymeRio.Util.PFLOAT(s, "y"), CymeRio.Util.PFLOAT(s, "z"));
        }
        else
        {
            pos = src.transform.localPosition;
            rot = src.transform.localRotation;
            scale = src.transform.localScale;
        }

        clone.transform.localPosition = pos;
        clone.transform.localRotation = rot; ;
        clone.transform.localScale = scale;    
        // A missing or zero duration means the clone is destroyed after 5 seconds.
        if (duration == 0) duration = 5;

        // The ruid is marked only after a clone exists, so a failed prefab lookup leaves "once"
        // free to try again.
        showedParticleMap.put(ruid, true);
        CymeRio.Util.delaySeconds(duration, () =>
        {
            GameObject.DestroyObject(clone.gameObject);
        });
    }

    static ParticleSystem getSrc(string from,int id)
    {
        // Only "asset" with an id from 1 to 4 yields a prefab. "url" and any other source return
        // null.
        if (from == "asset")
        {
                    if(id==1)
        {
            return instance.DropPrefab;
        }
         else if(id==2)
        {
            return instance.FlowerPrefab;
        }
          else if(id==3)
        {
            return instance.StarPrefab;
        }
           else if(id==4)
        {
            return instance.FireflyPrefab;
        }
        }
        else if (from == "url")
        {
            
        }
        return null;
    }
}

/*
 * Spawns props on a timer until the game is over, in one of three exclusive modes checked in
 * priority order. In fix mode it clones prefab at a random transform from fixtran, in scope mode
 * at a random offset from scopeobj, and in setact mode it switches on a random entry of actprefab.
 * All three modes share the one timer that Update advances.
 */
using UnityEngine;

public class RandomObj : MonoBehaviour {

    public bool scope;//范围扩散
    public bool fix;//固定位置
    public bool setact;//设置激活道具

    public GameObject[] actprefab;//设置激活的预制物体

    public Transform scopeobj;//范围扩散挂载目标
    public float minx, miny, minz;//最小位置
    public float maxx, maxy, maxz;//最大位置
    public Transform[] fixtran;//固定扩散目标
    public GameObject prefab;//要扩散的预制物体
    private float time;//计时器
    public float randtime;//扩散间隔时间

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

        // All spawning stops once an object named GameManager exists and
        // GameManger.gameOverAlready is set; if that object is absent, the flag is never read.
        if (GameObject.Find("GameManager") != null && GameManger.gameOverAlready)
        {
            return;
        }
        if (fix)
        {
            time += Time.deltaTime;
            // The strict comparison and the reset to zero drop the overshoot. With randtime 2 and
            // 0.3 s frames, the seventh frame reaches 2.1 and fires, so intervals run slightly
            // long.
            if (time > randtime)
            {
                time = 0;
                if (fixtran.Length > 0)
                {
                    int r = Random.Range(0,fixtran.Length);
                    Instantiate(prefab, fixtran[r].position, fixtran[r].rotation);
                }
            }
        }
        else if (scope)
        {
            time += Time.deltaTime;
            if (time > randtime)
            {
                time = 0;
                float x = Random.Range(minx,maxx);
                float y = Random.Range(miny,maxy);
                float z = Random.Range(minz,maxz);
                Instantiate(prefab, scopeobj.position+new Vector3(x,y,z), Quaternion.identity);
            }
        }else if(setact){
            time += Time.deltaTime;
            if (time > randtime)
            {
                time = 0;
                if (actprefab.Length > 0)
                {
                    int r = Random.Range(0, actprefab.Length);
                    actprefab[r].SetActive(true);
                }
            }
        }
	}
}

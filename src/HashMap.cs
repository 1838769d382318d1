/*
 * Wraps a string-keyed Dictionary and accepts null keys by storing them under the sentinel
 * "HASHMAP_NULLKEY". loop reports that entry with a null key, and size leaves it out. get, put and
 * clear lock the dictionary. JSON conversion goes through LitJson on the public data field, and
 * file reads and writes go through CymeRio.Util. test exercises these paths, including nesting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using System.Xml.Serialization;

[Serializable]
public class HashMap<TValue>
{
    [NonSerialized]
    private static string NULLKEY = "HASHMAP_NULLKEY";
    public delegate TValue InitFunc(string key);
    public delegate void LoopFunc(int index, string key, TValue val);

    /// <summary>
    /// Public so that LitJson serializes it; in the JSON the entries sit under "data".
    /// </summary>
    public Dictionary<string, TValue> data = null;

    public HashMap()
    {
        data = new Dictionary<string, TValue>();
    }

    /// <summary>
    /// Wraps the given dictionary directly, so later changes through either reference show in both.
    /// </summary>
    public HashMap(Dictionary<string, TValue> data)
    {
        this.data = data;
    }

    /** hash map, access data by: key **/
    public TValue get(string key)
    {
        lock (data)
        {

            if (key == null)
            {
                key = NULLKEY;
            }

            TValue v;
            if (data.TryGetValue(key, out v))
            {
                return v;
            }
            return v;
        }
    }
    /** hash map, put val to key; key will be replaced if it has existed **/
    public TValue put(string key, TValue val)
    {
        lock (data)
        {
            if (key == null)
            {
                key = NULLKEY;
            }

            if (Contains(key))
            {
                remove(key);
            }

            data.Add(key, val);
            return val;
        }
    }
    /** hash map, clear all data **/
    public void clear()
    {
        lock (data)
        {
            data.Clear();
        }
    }
    /** hash map, if the key has no corresponded value, using 'cb' and 'key' to find the corresponded value. **/
    public TValue getOrSetInit(string key, InitFunc cb)
    {
        if (Contains(key))
        {
            return get(key);
        }
        TValue ts = cb(key);
        put(key, ts);
        return ts;
    }
    public void loop(LoopFunc cb)
    {
        int index = -1;
        System.Collections.IDictionaryEnumerator e = this.data.GetEnumerator();
        while (e.MoveNext())
        {
            index++;
            if (NULLKEY.Equals(e.Key))
            {
                cb(index, null, (TValue)e.Value);
            }
            else
            {
                cb(index, (string)e.Key, (TValue)e.Value);
            }
        }
    }
    /** hash map, if the map contains the key, return true; otherwise , false; **/
    public bool Contains(string key)
    {
        if (key == null)
        {
            key = NULLKEY;
        }
        return this.data.ContainsKey(key);
    }
    /** hash map, return the size of hash map **/
    public int size()
    {
        // Example: keys "1", "3" and null give Count 3 but size 2.
        return this.data.ContainsKey(NULLKEY) ? this.data.Count - 1 : this.data.Count;
    }
    /** hash map, remove the element with key **/
    public bool remove(string key)
    {
        if (key == null)
        {
            key = NULLKEY;
        }
        if (this.data.ContainsKey(key))
        {
            return this.data.Remove(key);
        }
        return false;
    }
    /** hash map, serialize the map object to json **/
    public static string toJson(HashMap<TValue> map)
    {
        return JsonMapper.ToJson(map);
    }
    /** hash map, convert json to hash map object **/
    public static bool toMap(string json, out HashMap<TValue> map)
    {
        try
        {
            map = JsonMapper.ToObject<HashMap<TValue>>(json);
            return true;
        }
        catch (Exception)
        {
            map = null;
            return false;
        }
    }
    /** hash map, save the object to file **/
    public bool saveToFile(string filePath)
    {
        CymeRio.Util.logText("hashmap save 2 " + filePath);
        string json = toJson(this);
        return CymeRio.Util.saveToFile(filePath, json);
    }
    /** hash map, save the map to file **/
    public static bool saveToFile(string filePath, HashMap<TValue> map)
    {
        string json = toJson(map);
        return CymeRio.Util.saveToFile(filePath, json);
    }
    /** hash map, load the map object from the file **/
    public static bool loadFromFile(string filePath, out HashMap<TValue> map)
    {
        string json = string.Empty;
        map = null;
        bool result = CymeRio.Util.loadFromFile(filePath, out json);
        if (result)
        {
            result = toMap(json, out map);
        }
        return result;
    }

    /// <summary>
    /// Covers put, replace, getOrSetInit, loop, remove, null keys, a nested JSON round trip and a
    /// file round trip through G:\1.txt.
    /// </summary>
    public static void test()
    {

        HashMap<string> map = new HashMap<string>();
        map.put("1", "a1");
        map.put("3", "a3");
        Debug.Log("map 1=" + map.get("1"));
        string v2 = map.getOrSetInit("2", (string key) =>
        {
            return "abc";
        });
        Debug.Log("map 2=" + map.get("2"));
        v2 = map.getOrSetInit("2", (string key) =>
        {
            return "def";
        });
        Debug.Log("map 2=" + map.get("2"));
        map.loop((int i, string key, string value) =>
        {
            Debug.Log("map2 ," + i + "," + key + "," + value);
        });

        map.remove("1");
        map.loop((int i, string key, string value) =>
        {

            Debug.Log("map3 ," + i + "," + key + "," + value);
        });
        map.put(null, "qgm");
        Debug.Log("map null=" + map.get(null));
        map.put(null, "def");
        Debug.Log("map null=" + map.get(null));
        map.remove(null);
        Debug.Log("map null=" + map.get(null));

        HashMap<B> ma = new HashMap<B>();
        A a = new A();
        a.name = "A";
        B b = new B();
        b.name = "B";
        b.a = a;
        b.c = 10;
        b.mp = map;
        ma.put("b", b);


        string r1 = HashMap<B>.toJson(ma);
        Debug.Log("map json=" + r1);

        HashMap<B> ma2;
        HashMap<B>.toMap(r1, out ma2);
        Debug.Log("map obj=" + ma2.get("b").a.name);
        Debug.Log("map obj.obj=" + ma2.get("b").mp.get("3"));

        HashMap<B>.saveToFile("G:\\1.txt", ma2);

        HashMap<B> m;
        HashMap<B>.loadFromFile("G:\\1.txt", out m);
        Debug.Log("map obj.obj=" + m.get("b").mp.get("3"));
    }
    [Serializable]
    private class A
    {
        public string name;
    }
    [Serializable]
    private class B
    {
        public string name;
        public A a = null;


        public B b = null;
        public int c = 0;

        public HashMap<string> mp;
    }
}

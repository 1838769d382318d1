/*
 * Caches textures in a dictionary under a key made by appending the version number to the file
 * path; adding to an existing key replaces its texture.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CymeRio
{
	public class TextureManage
	{
		Dictionary<string,Texture> data=new Dictionary<string,Texture>();
		public TextureManage(){
		}

		public bool hasTexture(string filepath,int version)
		{
			return data.ContainsKey(filepath+version);
		}
		public void addTexture(string filepath,int version,Texture val)
		{
			lock(data)
			{
				string pkey=filepath+version;
				if(data.ContainsKey(pkey))
				{
					data.Remove(pkey);
				}
				data.Add(pkey,val);
			}
		}
		public Texture getTexture(string filepath,int version)
		{
			string pkey=filepath+version;
			// Throws when the key is absent; check hasTexture first.
			return data[pkey];
		}
	}
}

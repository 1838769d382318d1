/*
 * Plain data types for the AR layer: image dimensions with derived plane extents, an entry that
 * ties a uid and key name to its tracker, image target and model, and the serializable shape of a
 * server reply that carries ARData.
 */
using System;
using UnityEngine;

namespace CymeRio
{
    public class ImageWidthHeight
    {
        public int height, width;

        public float getX()
        {
            return 1.0f;
        }

        public float getZ()
        {
            // X is fixed at 1, so Z is the negative height-to-width ratio; a 600-high, 800-wide
            // image gives -0.75. The 1.0f factor avoids integer division, and a width of 0 yields
            // infinity or NaN.
            return -(1.0f * height / width);
        }

        public override string ToString()
        {
            return "height=" + height + ", width=" + width + ", getX=" + getX() + ", getZ=" + getZ();
        }
    }

    [System.Serializable]
    public class AREntry
    {
        public string uid;
        public string keyName;
        public EasyAR.ImageTrackerBehaviour trackerBehaviour;
        public CymeRioImageTargetBehaviour imageTargetBehaviour;
        public A model;

        public AREntry(string uid, string keyName, EasyAR.ImageTrackerBehaviour trackerBehaviour, CymeRioImageTargetBehaviour imageTargetBehaviour, A model)
        {
            this.uid = uid;
            this.keyName = keyName;
            this.trackerBehaviour = trackerBehaviour;
            this.imageTargetBehaviour = imageTargetBehaviour;
            this.model = model;
        }
    }

    [System.Serializable]
    public class PostResult
    {
        public string state;
        public string message;
        public PostResultData data;
    }

    [System.Serializable]
    public class PostResultData
    {
        public ARData ARData;
    }
}

/*
 * Per-pet growth data: muscle starts at 0 and growth at 1000.
 */
using UnityEngine;

namespace Zoo
{
    public class GrowthProperties
    {
        public float MuscleValues;
        public float GrowthValues = 1000;
    }

}

/*
 * Inherits AnimalBase unchanged, keeping its growth, feeding and click behaviour.
 */
using CymeRio;
using UnityEngine;
using UnityEngine.UI;

namespace Zoo
{
    public class DolphinCon : AnimalBase
    {

    }
}

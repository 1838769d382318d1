/*
 * Declares FoundMode in CymeRio with two choices, fast and stable.
 */
namespace CymeRio
{
    public enum FoundMode
    {
        fast,
        stable
    }
}

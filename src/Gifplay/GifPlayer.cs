/*
 * Declares GifPath with three Unity storage locations, and GifPlayerState with six states from
 * PreProcessing to Disabled.
 */
using UnityEngine;

namespace Gifplay {
    public enum GifPath {
        StreamingAssetsPath,
        PersistentDataPath,
        TemporaryCachePath,
    }

    public enum GifPlayerState {
        PreProcessing,
        Loading,
        Stopped,
        Playing,
        Error,
        Disabled
    }
}

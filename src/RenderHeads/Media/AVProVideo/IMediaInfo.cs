/*
 * Queries on loaded media: duration in milliseconds, video size, frame and display rates, audio
 * and video track counts, IDs and bitrates, stall state, linear colour support and a texture
 * transform.
 */
using UnityEngine;

namespace RenderHeads.Media.AVProVideo
{
	public interface IMediaInfo
	{
		float GetDurationMs();

		int GetVideoWidth();

		int GetVideoHeight();

		float GetVideoFrameRate();

		float GetVideoDisplayRate();

		bool HasVideo();

		bool HasAudio();

		int GetAudioTrackCount();

		string GetCurrentAudioTrackId();

		int GetCurrentAudioTrackBitrate();

		int GetVideoTrackCount();

		string GetCurrentVideoTrackId();

		int GetCurrentVideoTrackBitrate();

		string GetPlayerDescription();

		bool PlayerSupportsLinearColorSpace();

		bool IsPlaybackStalled();

		float[] GetTextureTransform();
	}
}

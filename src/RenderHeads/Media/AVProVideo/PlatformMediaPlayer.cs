/*
 * Error codes spaced by hundreds with None as 0, and three alpha packing layouts.
 */
using UnityEngine;

namespace RenderHeads.Media.AVProVideo
{
	public enum ErrorCode
	{
		None = 0,
		LoadFailed = 100,
		DecodeFailed = 200,
	}

	public enum AlphaPacking
	{
		None,
		TopBottom,
		LeftRight,
	}
}

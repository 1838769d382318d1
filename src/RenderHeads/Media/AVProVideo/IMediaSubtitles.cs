/*
 * Loads SRT subtitles from a string and reads the current subtitle index and text.
 */
namespace RenderHeads.Media.AVProVideo
{
	public interface IMediaSubtitles
	{
		bool LoadSubtitlesSRT(string data);

		int GetSubtitleIndex();

		string GetSubtitleText();
	}
}

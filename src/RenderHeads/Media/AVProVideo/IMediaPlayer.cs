/*
 * Three hooks a player must implement: OnEnable, Update and Render.
 */
namespace RenderHeads.Media.AVProVideo
{
	public interface IMediaPlayer
	{
		void OnEnable();
		void Update();
		void Render();
	}
}

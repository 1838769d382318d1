/*
 * When the shared ResetActive flag is set, clears it and restarts fishing: the game-over flag goes
 * off, Nets is refilled to fishnet and shown on the net label, the score is zeroed and the
 * game-over text is blanked.
 */
using UnityEngine;
namespace Fishing
{
    public class ResetGame : MonoBehaviour
{
        public int fishnet = 1000;  //渔网数量
        public GetScore score;
        public FishingCon fish;
        public UnityEngine.UI.Text GameoverText;
	void Update ()
        {
		if(ResetActive.instance.ResetGame)
            {
                ResetActive.instance.ResetGame = false;
                Initialize();
            }
	}

        public void Initialize()
        {
            GameManger.gameOverAlready = false;
            fish.Nets = fishnet;
            fish.textNet.text = fish.Nets.ToString();
            score.score = 0;
            GameoverText.text = string.Empty;
        }
}
}

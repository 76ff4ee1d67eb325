/*
 * End-of-level window. ShowAsGameEnd shows it, sets the victory or defeat art, pauses the game
 * under the "GAME_END" key, fades out the music and plays the result sound. The buttons hand off
 * to STG.level_data.
 */
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UI_STG_GAMEEND : UI_WINDOW
{
	public MulSp[] msp_win_lose;

	public Localized_MulSp msp_header;

	private bool victory;

	private bool allow_restart;

	public GameObject btn_restart;

	public void ShowAsGameEnd(bool victory_, bool allow_restart_)
	{
		Show();
		victory = victory_;
		allow_restart = allow_restart_;
		btn_restart.gameObject.SetActive(allow_restart);
		MulSp[] array = msp_win_lose;
		foreach (MulSp mulSp in array)
		{
			// Sprite index 1 is victory and 0 is defeat, for every win/lose sprite and the header.
			mulSp.setSprite(victory ? 1 : 0);
		}
		msp_header.SetSprite(victory ? 1 : 0);
		STG.self.Pause("GAME_END");
		SingletonCMN<SFX>.self.BGMFadeOut();
		if (victory)
		{
			SingletonCMN<SFX>.self.Play(SFX.lib.victory, SoundChannel.UI);
		}
		else
		{
			SingletonCMN<SFX>.self.Play(SFX.lib.lose, SoundChannel.UI);
		}
	}

	public void Btn_Continue()
	{
		STG.level_data.OnLevelEndBtn_Continue();
	}

	public void Btn_Restart()
	{
		// Lets the level data handle the restart before reloading the "STG" scene.
		STG.level_data.OnLevelEndBtn_Restart();
		SceneManager.LoadScene("STG");
	}
}

/*
 * Menu buttons: each click plays a sound, then loads the game or story scene or quits. The intro
 * loop starts after a 24-second delay.
 */
using UnityEngine;
using System.Collections;

public class Clicker : MonoBehaviour 
{
	public AudioSource ClickSound, IntroLoop;



	/// <summary>
	/// Runs as a coroutine because it returns IEnumerator.
	/// </summary>
	private IEnumerator Start()
	{
		yield return new WaitForSeconds(24);
		IntroLoop.Play();
	}

	public void Click(int Button)
	{
		ClickSound.Play();

		switch(Button)
		{
		case 0:{
			Application.LoadLevel("Game");
			break;
		}
		case 1:{
				Application.LoadLevel("Story");
				break;
		}

		case 2:{
				Application.Quit();
				break;
		}
		}
	}
}

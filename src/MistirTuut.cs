/*
 * Each Space press shows the next sprite in the Image, and the press after the last sprite loads
 * the Menu scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class MistirTuut : MonoBehaviour
{
    public Image Image;
    public Sprite[] Sprites;
    /// <summary>
    /// Starts at -1 so the first press shows Sprites[0].
    /// </summary>
    int i = -1;
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Space))
        {
            i++;
            // With an empty array, the first press goes straight to Menu.
            if(i >= Sprites.Length)
            {
                Application.LoadLevel("Menu");
                return;
            }
            Image.sprite = Sprites[i];
        }
    }
}

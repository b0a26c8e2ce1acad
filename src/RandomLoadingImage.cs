/*
 * Each time it is enabled, shows a random sprite from Images on the image, at that sprite's native
 * size.
 */
using UnityEngine;
using UnityEngine.UI;

public class RandomLoadingImage : MonoBehaviour {

    public Image img;
    public Sprite[] Images;

	void OnEnable()
    {
        img.sprite = ranReturnSprite();
        img.SetNativeSize();
    }

    Sprite ranReturnSprite()
    {
        return Images[Random.Range(0, Images.Length)];
    }
}

/*
 * Replaces this object's sprite with a random entry from sprites each time SwapSprite is called.
 */
using UnityEngine;

public class SuperSpriteSwapper : MonoBehaviour
{
    public Sprite[] sprites;

    public void SwapSprite()
    {
        GetComponent<SpriteRenderer>().sprite = sprites[UnityEngine.Random.Range(0, sprites.Length)];
    }
}

/*
 * Declares empty Start and Update, so it has no behaviour of its own.
 */
using UnityEngine;

public class RandomSpriteSwapper : MonoBehaviour
{
    void Start()
    {}

    void Update()
    {}
}

/*
 * Collects the coin on any arrow hit, void included. It lowers the remaining count of the current
 * level (GameControl.level is 1-based, hence level - 1), adds one coin and removes the coin
 * object.
 */
using UnityEngine;

public class Coin : MonoBehaviour, ArrowHit
{
    public void Hit(Arrow arrow, RaycastHit2D hit)
    {
        Data.control.levels[GameControl.level - 1].Coin_Count--;
        GameControl.instance.CalculateCoins(1);
        GameControl.instance.PlayAudio("coin");

        Destroy(gameObject);
    }

    public void Pass(Arrow arrow, RaycastHit2D hit)
    {

    }

    void Start()
    {

    }

    void Update()
    {
        
    }
}

/*
 * A space with a coin that is reset to uncollected each time the space is set up.
 */
using UnityEngine;

public class BonusSpace : Space
{
    [SerializeField]
    Coin coin = null;

    public override void AdvancedSetup()
    {
        coin.Reset();
    }
}

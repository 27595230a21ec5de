/*
 * Each frame shows the current profile's rank name and the MG still needed for the next rank, and
 * replays this object's animation when the rank changes.
 */
using UnityEngine;

using ManiaGauntlet;
using ManiaGauntlet.Upgrade;

public class RankShield : MonoBehaviour {
    public TextMesh title;
    public TextMesh next;

    private Rank currentDisplayedRank;

    public void Update() {
        PlayerProfile profile = ProfileManager.GetCurrentProfile();
		
        Rank currentRank    = profile.rank;
        Rank nextRank       = Settings<RankSettings>.Instance.GetNextRank(profile.lifetimeBalance);

        // With the next rank at 500 and a lifetime balance of 320 this is 180; at the top rank it
        // is zero or negative.
        int remaining   = nextRank.mgAmount - profile.lifetimeBalance;
		
        title.text      = currentRank.name;
        // At the top rank there is no next one to count down to.
        next.text       = remaining > 0 ? string.Format("  Next Rank in {0:n0} MG", remaining) : "";

        // Also true on the first frame, since the displayed rank starts null, so the animation
        // plays once.
        if (currentDisplayedRank != currentRank)
            RankUp();

        currentDisplayedRank = currentRank;
    }


    private void RankUp() {
        if (animation == null)
            return;

        animation.Stop();
        animation.Play();
    }
}

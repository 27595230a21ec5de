/*
 * Maps a balance to the current and next rank by scanning ranks in list order and stopping early,
 * so ascending mgAmount is assumed.
 */
using UnityEngine;
using System.Collections.Generic;

public class RankSettings : Settings<RankSettings> {
	public List<Rank> ranks = new List<Rank>();

	public Rank GetRank(int balance) {
        // if no ranks are set in the settings
        if (ranks.Count == 0)
            return null;
        
        Rank rank       = ranks[0];
        
        // Thresholds 0, 100, 500 with balance 250 give 100; below the first threshold the first
        // rank is kept.
        foreach (Rank r in ranks) {
            if (r.mgAmount <= balance)
                rank = r;
            else
                break;
        }
		
		return rank;
	}
	
	public Rank GetNextRank(int balance) {
        // if no ranks are set in the settings
        if (ranks.Count == 0)
            return null;
        
        Rank rank       = ranks[0];
        
        // The same list with 250 gives 500; past the last threshold, the last rank is returned.
        foreach (Rank r in ranks) {
            rank = r;
            if (r.mgAmount > balance)
                break;
        }
		
		return rank;
	}
}

[System.Serializable]
public class Rank {
    public string name;
    public int mgAmount;
}

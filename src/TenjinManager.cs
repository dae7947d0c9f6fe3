using System;

/// <summary>
/// Reports round-count milestones to the attribution service.
/// </summary>
public static class TenjinManager
{
    static readonly int[] roundMilestones = { 5, 10, 25, 50, 100 };

    public static void DeathMilstones()
    {
        // Runs just before GameController.Die counts the round that is ending, hence the + 1.
        int rounds = GameController.totalRoundsPlayed + 1;
        if (Array.IndexOf(roundMilestones, rounds) >= 0)
        {
            AttributionService.SendEvent("rounds_played_" + rounds);
        }
    }
}

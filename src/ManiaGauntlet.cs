// LocalProfileStorage, ProfileManager, RankShield and AnimateSfx import these two namespaces but use
// nothing from them; declaring them, empty, in this assembly satisfies the using lines.

namespace ManiaGauntlet
{
}

namespace ManiaGauntlet.Upgrade
{
}

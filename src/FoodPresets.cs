/*
 * Classifies a food by its largest stat: every one of health, stamina and eitr equal to the
 * maximum gets its flag, so (20, 20, 5) gives Health | Stamina, while a maximum of zero or less
 * gives None.
 */
using System;

namespace CraftFilter;

internal static class FoodPresets
{
    public static FoodPreset FromFood(float health, float stamina, float eitr)
    {
        float strongest = Math.Max(health, Math.Max(stamina, eitr));
        if (strongest <= 0f)
            return FoodPreset.None;

        return FromEffects(
            health == strongest,
            stamina == strongest,
            eitr == strongest);
    }

    public static FoodPreset FromEffects(bool health, bool stamina, bool eitr)
    {
        return (health ? FoodPreset.Health : FoodPreset.None)
            | (stamina ? FoodPreset.Stamina : FoodPreset.None)
            | (eitr ? FoodPreset.Eitr : FoodPreset.None);
    }
}

[Flags]
internal enum FoodPreset
{
    None = 0,
    Health = 1,
    Stamina = 2,
    Eitr = 4
}

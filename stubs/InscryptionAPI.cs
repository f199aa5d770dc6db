// Small replacement for the game's community API: registers new abilities and their behaviours.
using System;
using System.Collections.Generic;
using DiskCardGame;

namespace InscryptionAPI.Card
{
    public class FullAbility
    {
        public Ability Id;
        public AbilityInfo Info;
        public Type AbilityBehavior;
    }

    public static class AbilityManager
    {
        public static List<FullAbility> AllAbilities = new();

        public static FullAbility Add(string guid, AbilityInfo info, Type behaviour)
        {
            // Ignores guid; the real API derives the id from guid and name.
            info.ability = Ability.NUM_ABILITIES + 1 + AllAbilities.Count;
            AllAbilities.Add(new() { Id = info.ability, Info = info, AbilityBehavior = behaviour });
            return AllAbilities[AllAbilities.Count - 1];
        }
    }
}

// Stand-in for the card game: the board, cards and triggers that Mitosis uses, by the game's rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using InscryptionAPI.Card;
using UnityEngine;

namespace DiskCardGame
{
    public enum Ability { NUM_ABILITIES }
    public enum Trait { Pelt }
    public enum SpecialTriggeredAbility { }
    public enum GemType { }
    public class CardModificationInfo { }

    public class AbilityInfo : ScriptableObject
    {
        public Ability ability;
        public string rulebookName, rulebookDescription;
    }

    public class CardInfo : ScriptableObject
    {
        public string displayedName;
        public int baseAttack, baseHealth, cost, bonesCost, energyCost;
        public List<Trait> traits = new();
        public List<CardModificationInfo> mods = new();
        public List<Ability> abilities = new(), ascensionAbilities = new();
        public List<SpecialTriggeredAbility> specialAbilities = new();
        public List<GemType> gemsCost = new();
    }

    public class Singleton<T> where T : new()
    {
        public static T Instance = new();
    }

    public class CardSlot
    {
        public PlayableCard Card;
    }

    /// <summary>
    /// Trigger hooks are abstract here, so a behaviour must override each; in the game they are
    /// virtual and respond false by default.
    /// </summary>
    public abstract class AbilityBehaviour
    {
        public PlayableCard Card;
        public abstract Ability Ability { get; }
        public IEnumerator PreSuccessfulTriggerSequence() { yield break; }
        public abstract bool RespondsToResolveOnBoard();
        public abstract IEnumerator OnResolveOnBoard();
        public abstract bool RespondsToTakeDamage(PlayableCard source);
        public abstract IEnumerator OnTakeDamage(PlayableCard source);
        public abstract bool RespondsToDie(bool wasSacrifice, PlayableCard killer);
        public abstract IEnumerator OnDie(bool wasSacrifice, PlayableCard killer);
        public abstract bool RespondsToOtherCardDie(PlayableCard card, CardSlot deathSlot, bool fromCombat, PlayableCard killer);
        public abstract IEnumerator OnOtherCardDie(PlayableCard card, CardSlot deathSlot, bool fromCombat, PlayableCard killer);
    }

    public class PlayableCard
    {
        public CardInfo Info;
        public CardSlot Slot;
        public List<AbilityBehaviour> Behaviours = new();
        private int damage;
        /// <summary>
        /// Attack and Health read only base stats and damage; the game also counts card mods.
        /// </summary>
        public int Attack => Info.baseAttack;
        public int Health => Info.baseHealth - damage;

        public IEnumerator TakeDamage(int damage, PlayableCard attacker)
        {
            this.damage += damage;
            foreach (var b in Behaviours.Where(b => b.RespondsToTakeDamage(attacker))) yield return b.OnTakeDamage(attacker);
            if (Health <= 0 && Slot.Card == this) yield return Die(false, attacker);
        }

        public IEnumerator Die(bool wasSacrifice, PlayableCard killer = null)
        {
            foreach (var b in Behaviours.Where(b => b.RespondsToDie(wasSacrifice, killer))) yield return b.OnDie(wasSacrifice, killer);
            Slot.Card = null;
            var board = Singleton<BoardManager>.Instance;
            foreach (var b in board.PlayerSlots.Concat(board.OpponentSlots).Where(s => s.Card != null).SelectMany(s => s.Card.Behaviours).ToList())
                if (b.RespondsToOtherCardDie(this, Slot, false, killer)) yield return b.OnOtherCardDie(this, Slot, false, killer);
        }
    }

    public class BoardManager : Singleton<BoardManager>
    {
        public List<CardSlot> PlayerSlots = Row(), OpponentSlots = Row();

        private static List<CardSlot> Row() => Enumerable.Range(0, 4).Select(i => new CardSlot()).ToList();

        public CardSlot GetAdjacent(CardSlot slot, bool adjacentOnLeft)
        {
            var row = PlayerSlots.Contains(slot) ? PlayerSlots : OpponentSlots;
            int index = row.IndexOf(slot) + (adjacentOnLeft ? -1 : 1);
            return index >= 0 && index < row.Count ? row[index] : null;
        }

        public IEnumerator CreateCardInSlot(CardInfo info, CardSlot slot, float transitionLength)
        {
            var card = slot.Card = new PlayableCard { Info = info, Slot = slot };
            foreach (var ability in info.abilities)
                card.Behaviours.Add((AbilityBehaviour)Activator.CreateInstance(AbilityManager.AllAbilities.First(a => a.Id == ability).AbilityBehavior));
            card.Behaviours.ForEach(b => b.Card = card);
            foreach (var b in card.Behaviours.Where(b => b.RespondsToResolveOnBoard())) yield return b.OnResolveOnBoard();
        }
    }

    public class CombatPhaseManager : Singleton<CombatPhaseManager>
    {
        /// <summary>
        /// Only hits a card in the opposing slot; in the game an attack on an empty slot damages
        /// the opponent instead.
        /// </summary>
        public IEnumerator SlotAttackSlot(CardSlot attackingSlot, CardSlot opposingSlot, float waitAfter)
        {
            if (attackingSlot.Card.Attack > 0 && opposingSlot.Card != null) yield return opposingSlot.Card.TakeDamage(attackingSlot.Card.Attack, attackingSlot.Card);
        }
    }
}

/*
 * Defines a card ability that, when its bearer lands on the board, fills each empty neighbouring
 * slot with a weakened, ability-free copy called a protector. A static dictionary maps each bearer
 * to its living protectors. Placement creates the entry, other cards' deaths prune it, and the
 * bearer's death kills every listed protector and drops the entry. When a living attacker damages
 * the bearer, each protector in turn strikes that attacker back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BepInEx;
using DiskCardGame;
using HarmonyLib;
using InscryptionAPI.Card;
using UnityEngine;

namespace MoDeerExtenstion.Ability
{
    public class Mitosis
    {
        public static DiskCardGame.Ability MitosisAbility;

        /// <summary>
        /// Shared by every behaviour instance and keyed by the bearer card; a bearer with no empty
        /// neighbours still gets an empty list.
        /// </summary>
        public static Dictionary<PlayableCard, List<PlayableCard>> FollowerCardList = new Dictionary<PlayableCard, List<PlayableCard>>();

        /// <summary>
        /// Must run before any card with the ability is played, because the behaviour's Ability
        /// property returns the static id assigned here.
        /// </summary>
        public static void RegisterAbility()
        {
            AbilityInfo info = ScriptableObject.CreateInstance<AbilityInfo>();
            info.rulebookName = "Mitosis";
            info.rulebookDescription = "[creature] splits a protector into each empty adjacent space; they strike back at its attackers and die with it.";
            MitosisAbility = AbilityManager.Add(Plugin.GUID, info, typeof(MitosisAbilityBehaviour)).Id;
            MitosisAbilityBehaviour.ability = MitosisAbility;
        }
    }
    public class MitosisAbilityBehaviour : AbilityBehaviour
    {
        public static DiskCardGame.Ability ability;
        public override DiskCardGame.Ability Ability
        {
            get
            {
                return ability;
            }
        }

        /// <summary>
        /// Accepts every other card's death; OnOtherCardDie then picks out this bearer's own
        /// protectors.
        /// </summary>
        public override bool RespondsToOtherCardDie(PlayableCard card, CardSlot deathSlot, bool fromCombat, PlayableCard killer)
        {
            return true;
        }
        public override bool RespondsToDie(bool wasSacrifice, PlayableCard killer)
        {
            return true;
        }
        public override bool RespondsToResolveOnBoard()
        {
            return true;
        }
        public override bool RespondsToTakeDamage(PlayableCard source)
        {
            // Counterattacks trigger only for a non-null attacker that is still alive, so
            // OnTakeDamage can read its Health and Slot.
            return (source != null) && (source.Health > 0);
        }

        /// <summary>
        /// Works on a fresh copy of the bearer's info so that clearing lists does not touch the
        /// bearer; with abilities cleared, a protector cannot carry Mitosis and split again.
        /// </summary>
        private CardInfo CreateCardInfoClone()
        {
            CardInfo newCardInfo = UnityEngine.Object.Instantiate(base.Card.Info);
            newCardInfo.name = base.Card.Info.name + "_protector";
            newCardInfo.displayedName = base.Card.Info.displayedName + "'s Protector";
            newCardInfo.traits.Add(Trait.Pelt);
            newCardInfo.mods.Clear();
            newCardInfo.abilities.Clear();
            newCardInfo.specialAbilities.Clear();
            newCardInfo.ascensionAbilities.Clear();
            // Stats are quarters rounded down, with health kept at least 1: attack 7 gives 1,
            // attack 3 gives 0, and health 3 gives floor 0, raised to 1.
            newCardInfo.baseAttack = (int)Math.Max(0, Math.Floor(base.Card.Info.baseAttack / 4.0));
            newCardInfo.baseHealth = (int)Math.Max(1, Math.Floor(base.Card.Info.baseHealth / 4.0));
            newCardInfo.cost = 0;
            newCardInfo.bonesCost = 0;
            newCardInfo.energyCost = 0;
            newCardInfo.gemsCost.Clear();
            return newCardInfo;
        }

        public override IEnumerator OnResolveOnBoard()
        {
            yield return base.PreSuccessfulTriggerSequence();

            // Either neighbour may come back null, which the checks below handle.
            var toLeft = Singleton<BoardManager>.Instance.GetAdjacent(Card.Slot, true);
            var toRight = Singleton<BoardManager>.Instance.GetAdjacent(Card.Slot, false);

            if (!Mitosis.FollowerCardList.ContainsKey(this.Card))
            {
                Mitosis.FollowerCardList[Card] = new List<PlayableCard>();
            }

            if (toLeft != null && toLeft.Card == null)
            {
                yield return Singleton<BoardManager>.Instance.CreateCardInSlot(CreateCardInfoClone(), toLeft, 0.1f);
                // Read after the creation coroutine has finished, so the slot now holds the new
                // protector.
                Mitosis.FollowerCardList[Card].Add(toLeft.Card);
            }

            if (toRight != null && toRight.Card == null)
            {
                yield return Singleton<BoardManager>.Instance.CreateCardInSlot(CreateCardInfoClone(), toRight, 0.1f);
                Mitosis.FollowerCardList[Card].Add(toRight.Card);
            }
        }
        public override IEnumerator OnTakeDamage(PlayableCard source)
        {
            yield return base.PreSuccessfulTriggerSequence();

            if (Mitosis.FollowerCardList.ContainsKey(this.Card))
            {
                // Iterates a snapshot because a protector that dies during the loop is removed
                // from the live list by OnOtherCardDie.
                foreach (PlayableCard followerCard in Mitosis.FollowerCardList[Card].ToList())
                {
                    // Ends all remaining counters once the attacker is dead or the current
                    // protector has no health left.
                    if (source.Health <= 0 || followerCard.Health <= 0)
                    {
                        break;
                    }

                    yield return Singleton<CombatPhaseManager>.Instance.SlotAttackSlot(followerCard.Slot, source.Slot, 0f);

                    // The slot attack deals the protector's power, and the extra 1 means a 0-attack
                    // protector still deals 1 damage.
                    if (source.Health > 0)
                    {
                        yield return source.TakeDamage(1, followerCard);
                    }
                }
            }
        }

        public override IEnumerator OnDie(bool wasSacrifice, PlayableCard killer)
        {
            yield return base.PreSuccessfulTriggerSequence();

            if (Mitosis.FollowerCardList.ContainsKey(this.Card))
            {
                // Snapshot again, since each death can prune the live list through OnOtherCardDie.
                foreach (PlayableCard card in Mitosis.FollowerCardList[Card].ToList())
                {
                    yield return card.Die(false);
                }

                // Removing the entry keeps the static dictionary from holding dead bearers.
                Mitosis.FollowerCardList.Remove(this.Card);
            }
        }

        public override IEnumerator OnOtherCardDie(PlayableCard card, CardSlot deathSlot, bool fromCombat, PlayableCard killer)
        {
            yield return base.PreSuccessfulTriggerSequence();

            // Prunes a dead protector so that later counterattacks and the death cascade skip it.
            if (Mitosis.FollowerCardList.ContainsKey(Card) && Mitosis.FollowerCardList[Card].Contains(card))
            {
                Mitosis.FollowerCardList[Card].Remove(card);
            }
        }
    }
}

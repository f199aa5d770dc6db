/*
 * Loads the plug-in once and checks Mitosis on the stub board: its registration, the split into
 * protectors when played, protectors striking back, and protectors dying. Each test instance
 * stores a new BoardManager in the singleton, so every test starts on empty slots, while the
 * static host loads the plug-in only for the first instance. Play runs CreateCardInSlot to its end
 * and returns the card left in that slot. Mitosis.FollowerCardList is never cleared; tests read it
 * only by cards they just made.
 */
using System.Collections;
using System.Linq;
using DiskCardGame;
using InscryptionAPI.Card;
using MoDeerExtenstion;
using MoDeerExtenstion.Ability;
using UnityEngine;
using Xunit;

public class MitosisTests
{
    private static Plugin host;
    private readonly BoardManager board = Singleton<BoardManager>.Instance = new();

    public MitosisTests() => host ??= new GameObject().AddComponent<Plugin>();

    private static void Run(IEnumerator routine) => host.StartCoroutine(routine);

    private PlayableCard Play(CardSlot slot, int attack, int health, bool mitosis = true)
    {
        var info = ScriptableObject.CreateInstance<CardInfo>();
        (info.name, info.displayedName, info.baseAttack, info.baseHealth) = ("deer", "Deer", attack, health);
        // Nonzero costs of each kind and one gem let the protector check show them cleared, not
        // merely never set.
        info.cost = info.bonesCost = info.energyCost = 1;
        info.gemsCost.Add(default);
        if (mitosis) info.abilities.Add(Mitosis.MitosisAbility);
        Run(board.CreateCardInSlot(info, slot, 0f));
        return slot.Card;
    }

    [Fact]
    public void LoadingRegistersMitosisWithItsBehaviour()
    {
        var full = AbilityManager.AllAbilities.Single(a => a.Info.rulebookName == "Mitosis");
        Assert.Equal((typeof(MitosisAbilityBehaviour), full.Id), (full.AbilityBehavior, MitosisAbilityBehaviour.ability));
    }

    [Fact]
    public void PlayingSplitsAQuarterProtectorIntoEachEmptyAdjacentSlot()
    {
        var blocker = Play(board.PlayerSlots[0], 1, 1, false);
        var owner = Play(board.PlayerSlots[1], 7, 9);
        // Slot 3 ends the row, so only slot 2 can receive a protector.
        var small = Play(board.OpponentSlots[3], 3, 3);

        Assert.Same(blocker, board.PlayerSlots[0].Card);
        var protector = Assert.Single(Mitosis.FollowerCardList[owner]);
        Assert.Same(board.PlayerSlots[2].Card, protector);
        var info = protector.Info;
        // An owner of 7/9 giving 1/2 is a quarter rounded down: 7/4 = 1 and 9/4 = 2.
        Assert.Equal(("deer_protector", "Deer's Protector", 1, 2), (info.name, info.displayedName, protector.Attack, protector.Health));
        Assert.Equal([Trait.Pelt], info.traits);
        Assert.Equal((0, 0), (info.abilities.Count, info.cost + info.bonesCost + info.energyCost + info.gemsCost.Count));
        // Only the protector's copy loses its abilities; the owner's list stays as it was.
        Assert.Equal([Mitosis.MitosisAbility], owner.Info.abilities);

        var smallProtector = Assert.Single(Mitosis.FollowerCardList[small]);
        Assert.Same(board.OpponentSlots[2].Card, smallProtector);
        Assert.Equal((0, 1), (smallProtector.Attack, smallProtector.Health));
    }

    [Fact]
    public void ProtectorsStrikeBackUntilALivingAttackerDies()
    {
        var owner = Play(board.PlayerSlots[1], 7, 9);
        var tough = Play(board.OpponentSlots[0], 1, 5, false);
        var weak = Play(board.OpponentSlots[1], 1, 1, false);

        Run(owner.TakeDamage(1, tough));
        Assert.Equal(1, tough.Health);
        Run(owner.TakeDamage(1, weak));
        Assert.Null(board.OpponentSlots[1].Card);
        // With no attacker nothing strikes back, and the dead weak card has taken only its single
        // point; the owner took three hits, going from 9 to 6.
        Run(owner.TakeDamage(1, null));
        Assert.Equal((0, 6), (weak.Health, owner.Health));
    }

    [Fact]
    public void ProtectorsDieWithTheirOwner()
    {
        var owner = Play(board.PlayerSlots[1], 7, 9);
        Run(owner.Die(false));
        Assert.All(board.PlayerSlots, slot => Assert.Null(slot.Card));
        Assert.False(Mitosis.FollowerCardList.ContainsKey(owner));
    }

    [Fact]
    public void ADeadProtectorLeavesItsOwnersList()
    {
        var owner = Play(board.PlayerSlots[1], 7, 9);
        Run(board.PlayerSlots[0].Card.Die(false));
        Assert.Equal([board.PlayerSlots[2].Card], Mitosis.FollowerCardList[owner]);
    }
}

// Does the host's part: loads the plug-in, plays a Mitosis card and strikes it.
#:project src/MoDeerExtenstion.csproj
using DiskCardGame;
using MoDeerExtenstion;
using MoDeerExtenstion.Ability;
using UnityEngine;

// AddComponent runs the plug-in's Awake here, and every card is created only after it, because
// CreateCardInSlot looks each ability up in AbilityManager and throws when it is absent.
var host = new GameObject().AddComponent<Plugin>();
var board = Singleton<BoardManager>.Instance;
var deer = ScriptableObject.CreateInstance<CardInfo>();
(deer.name, deer.displayedName, deer.baseAttack, deer.baseHealth) = ("deer", "Deer", 7, 9);
deer.abilities.Add(Mitosis.MitosisAbility);
var wolf = ScriptableObject.CreateInstance<CardInfo>();
(wolf.displayedName, wolf.baseAttack, wolf.baseHealth) = ("Wolf", 3, 4);
// The stub runs each coroutine to its end at once, so the deer's Mitosis response has finished
// before the wolf is placed.
host.StartCoroutine(board.CreateCardInSlot(deer, board.PlayerSlots[1], 0.1f));
host.StartCoroutine(board.CreateCardInSlot(wolf, board.OpponentSlots[1], 0.1f));
Show("Deer is played opposite a Wolf");
var card = board.PlayerSlots[1].Card;
// The wolf's attack of 3 takes the deer from 9 to 6 health before any Mitosis response to that
// damage.
host.StartCoroutine(Singleton<CombatPhaseManager>.Instance.SlotAttackSlot(board.OpponentSlots[1], card.Slot, 0f));
Show("Wolf strikes Deer; the protectors strike back");
host.StartCoroutine(card.Die(false));
Show("Deer dies");

void Show(string step)
{
    Console.WriteLine(step + ":");
    // Prints the opponent row above the player row, as the board is laid out.
    foreach (var row in new[] { board.OpponentSlots, board.PlayerSlots })
        Console.WriteLine("  " + string.Join(" | ", row.Select(s => s.Card == null ? "empty" : $"{s.Card.Info.displayedName} {s.Card.Attack}/{s.Card.Health}")));
}

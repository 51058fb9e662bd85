using GAME;
using UnityEngine;

// One soldier on the battle grid: its soldier data, side, grid cell, hit points and skill state.
public class NkBattleChar
{
}

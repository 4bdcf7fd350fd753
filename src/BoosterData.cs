/*
 * Keeps a static catalogue of boosters, filled once by Initialize, and a per-game lookup from
 * booster type to booster that SelectBoostersForGame rebuilds before each game.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoosterData 
{
	public static List<Booster> Boosters{get{return boosters;}}
	public static Dictionary<Booster.BoosterType, Booster> BoostersAvailableInGame{get{return boostersAvailableInGame;}}
	
	private static List<Booster> boosters = new List<Booster>();
	private static Dictionary<Booster.BoosterType, Booster> boostersAvailableInGame = new Dictionary<Booster.BoosterType, Booster>();
	
	public static void Initialize()
	{
		boosters.Add(new Booster(Booster.BoosterType.DOUBLE));
		boosters.Add(new Booster(Booster.BoosterType.EXTRATIME));
		boosters.Add(new Booster(Booster.BoosterType.KEYBOARDMULT));
		boosters.Add(new Booster(Booster.BoosterType.FREEWORDS));
		boosters.Add(new Booster(Booster.BoosterType.SLOTMULT));
	}
	
	public static void SelectBoostersForGame(List<Booster> gameBoosters)
	{
		// Clearing first leaves only the boosters passed for this game selectable; Dictionary.Add
		// throws if two of them share a type, and each one is marked not purchased.
		boostersAvailableInGame.Clear();
		
		foreach(Booster booster in gameBoosters)
		{
			boostersAvailableInGame.Add(booster.Type, booster);
			booster.Purchased = false;
		}
	}
}

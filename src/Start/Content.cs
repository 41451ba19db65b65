// The card rarities and cards, read once from Data/cards.txt; their assets outlive engine resets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.TowarIO.Scripts.Cards;
using Assets.TowarIO.Scripts.Cards.Gameplay;
using UnityEngine;

public static class Content
{
	private static List<CardRarityAsset> rarities;
	private static List<CardAsset> cards;
	private static GameObject effect;

	public static CardRarityAsset[] Rarities { get { load(); return rarities.ToArray(); } }

	public static CardAsset[] Cards { get { load(); return cards.ToArray(); } }

	public static CardRarityAsset Rarity(string nameKey) => Rarities.First(r => r.NameKey == nameKey);

	// A blank effect prefab for the cards' and panels' visual effects.
	public static GameObject Effect { get { load(); return effect; } }

	// Registers each card under its rarity's folder, where CardService loads them.
	public static void Register()
	{
		foreach (CardAsset card in Cards)
			Resources.Register(card.Rarity.ResourcesPath + "/" + card.NameKey, card);
	}

	private static void load()
	{
		if (cards != null) return;
		rarities = new List<CardRarityAsset>();
		cards = new List<CardAsset>();
		Resources.Register("Effects/Blank", () => new GameObject("Effect"));
		effect = Resources.Load<GameObject>("Effects/Blank");
		foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Data", "cards.txt")))
		{
			string[] f = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (f.Length == 0 || f[0].StartsWith("#")) continue;
			if (f[0] == "rarity")
			{
				var r = ScriptableObject.CreateInstance<CardRarityAsset>().Set("nameKey", f[1], "delayBeforeAvailable", f[2],
					"infinite", f[3], "resourcesPath", f[4], "color", f[5], "image", Make.Sprite(f[1]));
				r.name = f[1];
				rarities.Add(r);
				continue;
			}
			string path = "CardEffects/" + f[1];
			Resources.Register(path, () => cardPrefab(f));
			var card = ScriptableObject.CreateInstance<CardAsset>().Set("nameKey", f[1], "actionKey", f[1] + "-action",
				"rarity", Rarity(f[2]), "image", Make.Sprite(f[1]), "prefab", Resources.Load<GameObject>(path));
			card.name = f[1];
			cards.Add(card);
		}
	}

	// The card's behaviour with its settings; its effect prefabs, clips and audio source are blank placeholders.
	private static GameObject cardPrefab(string[] f)
	{
		Type type = typeof(CardBehaviourBase).Assembly.GetTypes().First(t => t.Name == f[3] && typeof(CardBehaviourBase).IsAssignableFrom(t));
		var go = new GameObject(f[1]);
		var audio = go.AddComponent<AudioSource>();
		var card = (CardBehaviourBase)go.AddComponent(type);
		for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType)
			foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
			{
				if (field.FieldType == typeof(GameObject)) field.SetValue(card, effect);
				else if (field.FieldType == typeof(AudioClip)) field.SetValue(card, Make.Clip(field.Name));
				else if (field.FieldType == typeof(AudioSource)) field.SetValue(card, audio);
			}
		card.Set("validTargets", f[4]);
		foreach (string setting in f.Skip(5))
			card.Set(setting.Split('=')[0], setting.Split('=')[1]);
		return go;
	}
}

/*
 * Serializable record pairing a CharacterType with its CharacterSystem, icon and power-up; the
 * constructor stores the type's ToString text in a field hidden from the inspector.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using InControl;
using Cinemachine;
using DG.Tweening;

[System.Serializable]
public class CharacterObject
{
    public CharacterType characterType;
    public CharacterSystem character;
    [HideInInspector]
    public string characterTypeName;
    public Sprite characterIcon;

    public PowerUp characterPowerUp;

    public CharacterObject(CharacterType inType, CharacterSystem inCharacter)
    {
        characterType = inType;
        characterTypeName = characterType.ToString();
        character = inCharacter;
    }
}

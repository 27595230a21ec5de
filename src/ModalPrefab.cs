/*
 * Pairs a menu reference with the ModalContent prefab a Modal builds for it.
 */
using UnityEngine;

[System.Serializable]
public class ModalPrefab {
    public MenuActionPair menu;
    public ModalContent prefab;
}

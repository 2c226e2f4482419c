/*
 * Defines an asset, created from the ScriptableObjects/Receipt menu, that holds ingredient names
 * and counts; LoadReceipt reads the first six.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/Receipt", order = 1)]
public class Receipt : ScriptableObject
{
    [SerializeField]
    public List<Ingredient> listIngredient;
}

[System.Serializable]
public class Ingredient
{
    public string ingredientName;
    public int count;
}

/*
 * Builds a random order of one to four drinks, each one of the three DrinkEnum values, with
 * repeats allowed.
 */
using System.Collections.Generic;
using UnityEngine;

public class Drink
{
    public List<DrinkEnum> drinkList;

    public Drink()
    {
        drinkList = new List<DrinkEnum>();

        // The integer overload excludes 5, so the count is 1 to 4.
        int drinksToGet = Random.Range(1, 5);

        for (int i = 0; i < drinksToGet; i++)
        {
            // Values 0 to 2 map to X, A and Y.
            drinkList.Add((DrinkEnum)Random.Range(0, 3));
        }
    }

    public enum DrinkEnum
    {
        X,
        A,
        Y
    }
}

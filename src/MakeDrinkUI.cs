using System;
using System.Linq;
using TMPro;
using UnityEngine;

/// <summary>
/// Shows the ingredients of the drink being made and follows the presses: the right next
/// ingredient advances, a wrong one starts the drink over.
/// </summary>
public class MakeDrinkUI : MonoBehaviour
{
    public UITargetPosition uiTargetPosition;

    public event Action OnDrinkMade;

    [SerializeField]
    private TextMeshProUGUI drinkText;

    private Drink drink;

    /// <summary>
    /// How many ingredients of the drink are in.
    /// </summary>
    private int progress;

    public void SetDrink(Drink drink)
    {
        this.drink = drink;
        progress = 0;
        RefreshText();
    }

    public void ButtonPressed(Drink.DrinkEnum ingredient)
    {
        if (drink == null)
        {
            return;
        }

        if (drink.drinkList[progress] == ingredient)
        {
            progress++;
        }
        else
        {
            progress = 0;
        }

        RefreshText();

        if (progress == drink.drinkList.Count)
        {
            // Cleared before the event, whose handlers may set the next drink at once.
            drink = null;
            OnDrinkMade?.Invoke();
        }
    }

    /// <summary>
    /// Shows the ingredients still to add.
    /// </summary>
    private void RefreshText()
    {
        drinkText.text = string.Join(" ", drink.drinkList.Skip(progress));
    }
}

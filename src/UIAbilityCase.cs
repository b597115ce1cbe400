/*
 * Fills one selectable ability card from an AbilityBind with its icon, localized name, description
 * and the value the next level would give. The selection panel calls SetCase each time choices are
 * shown, and id records which ability the card holds.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

public class UIAbilityCase : MonoBehaviour
{
    new public BoxCollider2D collider { get; private set; }

    public UISprite icon;
    public UISprite iconBackground;
    public UILabel abilityName;
    public UILabel explanation;
    public UILabel abilityValue;

    public string id { get; private set; }

    void Awake()
    {
        collider = GetComponent<BoxCollider2D>();
    }

    public void SetCase(AbilityBind ability)
    {
        id = ability.aInfo.Id;

        if (icon != null)
            icon.spriteName = ability.aInfo.iconName;

        // Shows level + 1, the level that picking this card would give.
        abilityName.text = CustomMathf.StringFormat("{0}\nLv. {1}", 
            TableMgr.LocalizeString(ability.aInfo.nameId), 
            ability.level + 1);

        explanation.text = TableMgr.LocalizeString(ability.aInfo.expId);

        string value = TableMgr.LocalizeString(ability.aInfo.valueExpId);

 
        MatchCollection matchCollection = Regex.Matches(value, @"{[\d]+}");

        if (matchCollection.Count != 0)
        {
            // For a text such as "Damage: {0}", the part up to and including the colon gets one
            // NGUI colour tag and the rest another, then {0} is filled with levelValue[level + 1].
            int index = value.IndexOf(':');

            if (index != -1)
            {
                string keyStr = value.Remove(index + 1);
                string str = value.Remove(0, index + 1);
                value = CustomMathf.StringFormat("[000000]{0}[0c10c7]{1}", keyStr, str);
            }

            abilityValue.text = string.Format(value, ability.aValue.levelValue[ability.level + 1]);
        }
        else
        {
            abilityValue.text = value;
        }
    }
}

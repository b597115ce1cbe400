// Hundreds digit of a player ability code: which table the ability lives in. The number is also
// ObjectAbility's type argument (1 = innate rows, anything else = public rows).
public enum AbilityType
{
    Character = 0,
    Skill = 1,
    Weapon = 2,
}

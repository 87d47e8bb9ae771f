using UnityEngine;

public static class GenericFunctionsScript
{
    //first object of that name anywhere below obj, null if none
    public static GameObject FindChild(GameObject obj, string name)
    {
        foreach (Transform child in obj.transform)
        {
            if (child.gameObject.name == name) return child.gameObject;
            GameObject found = FindChild(child.gameObject, name);
            if (found != null) return found;
        }
        return null;
    }

    //groups digits in threes, 1500000 gives 1.500.000
    public static string AddSeparatorInInt(int value, string separator)
    {
        string digits = System.Math.Abs((long)value).ToString();
        for (int i = digits.Length - 3; i > 0; i -= 3)
        {
            digits = digits.Insert(i, separator);
        }
        return value < 0 ? "-" + digits : digits;
    }
}

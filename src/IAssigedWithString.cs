/*
 * Stores arrays in PlayerPrefs as one string with the elements joined by '|', and reads them back
 * by splitting on '|'. Int arrays are parsed with int.Parse. Other types are written with ToString
 * and rebuilt through IAssigedWithString, which each element type implements to turn its own text
 * back into an instance.
 */
using System;
using UnityEngine;

public interface IAssigedWithString
{
    /// <summary>
    /// Returns an object parsed from one element's text; GetArray casts the result to T, so an
    /// implementation must return its own type.
    /// </summary>
    object AssigedWithString(string tempString);
}

public class PlayerPrefsX : MonoBehaviour
{
    /// <summary>
    /// For example {3, 10, 7} is stored as "3|10|7"; an empty array stores an empty string, which
    /// the getters treat as no data.
    /// </summary>
    public static void SetIntArray(string key, params int[] intArray)
    {
        var stringBuilder = new System.Text.StringBuilder();

        for (int i = 0; i < intArray.Length; ++i)
        {
            stringBuilder.Append(intArray[i]);

            // 数组末尾不应用分隔符哦
            if (i < intArray.Length - 1)
                stringBuilder.Append('|');
        }

        PlayerPrefs.SetString(key, stringBuilder.ToString());
    }

    public static int[] GetIntArray(string key)
    {
        // 存储数组的时候应该保证值是有效的
        // 设置空字符串等于删除操作
        if (PlayerPrefs.HasKey(key) && PlayerPrefs.GetString(key) != string.Empty)
        {
            // There is no trailing separator, so the number of pieces equals the number of stored
            // elements.
            var values = PlayerPrefs.GetString(key).Split('|');
            var array = new int[values.Length];
            for (int i = 0; i < array.Length; ++i)
                array[i] = int.Parse(values[i]);

            return array;
        }

        // A missing key or an empty string gives an empty array, not null.
        return new int[0];
    }

    public static void SetArray<T>(string key, params T[] array)
    {
        var stringBuilder = new System.Text.StringBuilder();

        for (int i = 0; i < array.Length; ++i)
        {
            stringBuilder.Append(array[i].ToString());

            // 数组末尾不应用分隔符哦
            if (i < array.Length - 1)
                stringBuilder.Append('|');
        }

        PlayerPrefs.SetString(key, stringBuilder.ToString());
    }

    public static T[] GetArray<T>(string key) where T : IAssigedWithString, new()
    {
        // 存储数组的时候应该保证值是有效的
        // 设置空字符串等于删除操作
        if (PlayerPrefs.HasKey(key) && PlayerPrefs.GetString(key) != string.Empty)
        {
            var values = PlayerPrefs.GetString(key).Split('|');
            var array = new T[values.Length];
            for (int i = 0; i < array.Length; ++i)
            {
                // array[i] is still default here, so a fresh T is built only to call
                // AssigedWithString; the object it returns is what gets stored.
                array[i] = (T)(array[i] ?? Activator.CreateInstance<T>()) .AssigedWithString(values[i]);
            }
            return array;
        }
        else
        {
            return new T[0];
        }

    }
}

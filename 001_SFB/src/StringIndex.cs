/*
 * Pairs a string with an integer index, both public fields.
 */
using UnityEngine;

public class StringIndex
{
    public string str;
    public int index;
    public StringIndex() { }
    public StringIndex(string _str,int id)
    {
        str = _str;
        index = id;
    }
}

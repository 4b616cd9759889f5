/*
 * Third altar variant; all of its behaviour comes from NeutralDruidsAltar.
 */
using System;

[Serializable]
public class NeutralDruidsAltar3 : NeutralDruidsAltar
{
    
}

/*
 * Separate altar type that reuses NeutralDruidsAltar behaviour without changes.
 */
using System;

[Serializable]
public class NeutralDruidsAltar1 : NeutralDruidsAltar
{

}

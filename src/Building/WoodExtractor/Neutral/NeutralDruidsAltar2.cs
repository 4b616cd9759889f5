/*
 * Another distinct altar type, inheriting every NeutralDruidsAltar behaviour unchanged.
 */
using System; 

[Serializable]
public class NeutralDruidsAltar2 : NeutralDruidsAltar
{
    
}

/*
 * Serializable enumeration of five quest giver identifiers, giver1 through giver5.
 */
using System;

[Serializable]
public enum QuestGiverTypeEnum
{
    giver1, giver2, giver3, giver4, giver5
}

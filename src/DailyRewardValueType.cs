/*
 * Serializable two-value enumeration distinguishing def and extra daily reward values.
 */
using System;

[Serializable]

public enum DailyRewardValueType
{
    def,
    extra
}

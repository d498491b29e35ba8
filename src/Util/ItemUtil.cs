/*
 * Turns a tier name into an ItemTier, trimming whitespace and returning NoTier for blank or
 * unparsable input.
 */
using RoR2;
using System;

namespace SubmitToEgodeath.Util
{
    internal class ItemUtil
    {
		public static ItemTier GetTierFromString(string tierStr)
        {
			if (string.IsNullOrWhiteSpace(tierStr)) return ItemTier.NoTier;

			// Parsing is case-sensitive, so "tier1" yields NoTier.
			if (Enum.TryParse<ItemTier>(tierStr.Trim(), out var tier))
				return tier;

			Log.Debug("GetTierFromString - Invalid tier parse input: " + tierStr);
			return ItemTier.NoTier;
		}
	}
}

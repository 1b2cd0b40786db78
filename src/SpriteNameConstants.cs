/*
 * Gathers sprite names as compile-time string constants in nested structs, one struct per game
 * area, so callers write names such as SpriteNameConstants.BlockerSpriteNames.WOOD_CRATE instead
 * of literals. Each struct only groups constants and is never instanced. Because the values are
 * const, each caller keeps its own copy of the text when built, so renaming a sprite asset means
 * changing the string here and rebuilding every caller.
 */
using UnityEngine;

/// <summary>
/// Provides centered access on retrieving sprite names to avoid magic strings all accross various classes.
/// </summary>
public class SpriteNameConstants
{
    /// <summary>
    /// Sprite names for all blocker prefabs
    /// </summary>
    public struct BlockerSpriteNames
    {
        public const string IMPURITY_HELMET = "helmet";
        public const string IMPURITY_WEB = "web";

        /// <summary>
        /// Crate and barrel use short asset names, while the two line blockers below use ICON_
        /// prefixed names.
        /// </summary>
        public const string WOOD_CRATE = "crate";
        public const string WOOD_BARREL = "barrel";
        public const string WOOD_LINE = "ICON_WoodPlank";

        public const string STONE_BOX = "boxstone";
        public const string STONE_LINE = "ICON_StonePlank";
    }

    /// <summary>
    /// In-game booster icons; the pre-level boosters further down use separate sprite names even
    /// for the color, area and line effects.
    /// </summary>
    public struct BoosterSpriteNames
    {
        public const string BOOSTER_COLOR = "booster_Color";
        public const string BOOSTER_AREA = "booster_Area";
        public const string BOOSTER_LINE = "booster_Line";
        public const string BOOSTER_DESTROY = "booster_Destroy";
    }

    public struct CollectibleCubeNames
    {
        public const string DRAGON_FIRE = "ICON_FireDragon";
        public const string DRAGON_WATER = "ICON_WaterDragon";
        public const string DRAGON_LIGHTNING = "ICON_LightningDragon";
        public const string DRAGON_GHOST = "ICON_GhostDragon";
        public const string DRAGON_FAIRY = "ICON_FairyDragon";
        public const string DRAGON_AIR = "ICON_AirDragon";
    }

    public struct DragonStoreSpriteNames
    {
        public const string FAST_HEART_COOLDOWN = "icon_shop_FastHeartCooldwn";
        public const string MORE_HEARTS = "icon_shop_MoreHearts";
        public const string LONGER_CONNECT_RANGE = "icon_shop_LongerConnect";
        public const string VIP_PASS = "icon_shop_LongerConnect";
    }

    public struct PreLevelBoosterSpriteNames
    {
        public const string BOOSTER_COLOR = "booster_prelevel_color";
        public const string BOOSTER_AREA = "booster_prelevel_area";
        /// <summary>
        /// The pre-level line booster's sprite is named cross rather than line.
        /// </summary>
        public const string BOOSTER_LINE = "booster_prelevel_cross";
        public const string BOOSTER_MOVES = "PreLevel_booster_addMove";
    }

    public struct TargetObjectiveSpriteNames
    {
        public const string SCORE_ICON = "icon_star";
        /// <summary>
        /// Same string as BlockerSpriteNames.IMPURITY_WEB, so the impurity objective shows the web
        /// blocker's sprite.
        /// </summary>
        public const string IMPURITY_ICON = "web";
        public const string COLLECT_OBJECT_ICON = "icon_star";
        public const string GOO_ICON = "contagious";
        public const string BOSS_ICON = "king";
    }
}

/*
 * Clip names for Unity's Animation component; ZombiePlayerGunBase plays these but also writes
 * "Switch", "Huandan" and "Attack" as literals, so a rename must change both places.
 */
namespace Assets.Scripts.Const
{
    public class AnimationName
    {
        public const string Idle = "Idle";
        public const string Attack = "Attack";
        public const string Move = "Move";
        public const string BeAttack = "BeAttack";
        public const string Die = "Die";
        public const string Vanish = "Vanish";
        public const string Appear = "Appear";
        public const string DigHole = "DigHole";
        public const string Spell = "Spell";
        public const string Switch = "Switch";
        public const string Huandan = "Huandan";
    }
}

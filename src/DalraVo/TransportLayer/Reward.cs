/*
 * Serializable pair of a reward label and its integer amount.
 */
namespace DalraVo.TransportLayer
{
    using System;

    [Serializable]
    public class Reward
    {
        public string Label;

        public int Amount;
    }
}

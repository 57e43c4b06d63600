/*
 * Serializable wrapper holding one string field named data.
 */
namespace DalraVo.TransportLayer
{
    using System;

    [Serializable]
    public class Data
    {
        public string data;
    }
}

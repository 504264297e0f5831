/*
 * An abstract list that also records, as data-contract members, which user last updated it and
 * when.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Reach.ElvoVia.Data
{
    [DataContract]
    public abstract class BaseList<T> : List<T>
    {
        [DataMember]
        public int UpdatedUserId { get; set; }

        [DataMember]
        public DateTime UpdatedDateTime { get; set; }
    }
}

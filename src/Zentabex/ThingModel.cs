/*
 * Serializable drop data for a field thing: ID, type, reward ratio and an item list. The
 * constructor keeps the passed list reference and leaves itemRangeList and maxItemRangeValue unset
 * until assigned. FieldThing's item lookup needs itemRangeList.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zentabex
{
    [System.Serializable]
    public class ThingModel
    {
        public string thingId;
        public ThingType thingType;
        public int rewardRatio;

        public List<StageItemSet> item;
        public List<ItemRange> itemRangeList;
        public int maxItemRangeValue;

        public ThingModel(string thingId, ThingType thingType, int rewardRatio, List<StageItemSet> item)
        {
            this.thingId = thingId;
            this.thingType = thingType;
            this.rewardRatio = rewardRatio;
            this.item = item;
        }
    }
}

/*
 * Holds one infraction report for subscribers: id, category, count and locution key, set by the
 * constructor and read through getter-only properties.
 */
namespace TellaDor.Services.Infraction
{
    [System.Serializable]
    public class InfractionEventData
    {
        private InfractionId id;
        private Category category;
        private int count;
        private string locutionkey;

        /// <summary>
        /// Leaves the default id and category, a count of 0 and a null key.
        /// </summary>
        public InfractionEventData()
        {
        }

        public InfractionEventData(InfractionId id, Category category, int count, string locutionKey)
        {
            this.id = id;
            this.category = category;
            this.count = count;
            this.locutionkey = locutionKey;
        }

        /// <summary>
        /// Example output: "InfractionId: Collision. Category: Infraction. Count: 2,LocutionKey: k".
        /// </summary>
        public override string ToString()
        {
            return string.Format("InfractionId: {0}. Category: {1}. Count: {2},LocutionKey: {3}", this.id,
                this.category, this.count, locutionkey);
        }

        /// <summary>
        /// The properties expose no setters, so a built instance doesn't change.
        /// </summary>
        public InfractionId Id
        {
            get { return this.id; }
        }

        public Category Category
        {
            get { return this.category; }
        }

        public int Count
        {
            get { return this.count; }
        }

        public string LocutionKey
        {
            get { return this.locutionkey; }
        }
    }
}

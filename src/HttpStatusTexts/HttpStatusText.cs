/*
 * Maps HTTP status codes to display text through a static table that is filled once, in the static
 * constructor, before first use. GetStatusText returns the text stored for a code, or one fallback
 * text for any code not in the table. Each text comes from StringTable.Vjk0LLPI54, called with a
 * fixed number per entry.
 */
namespace HttpStatusTexts
{
    using System;
    using System.Collections.Generic;

    using Localization;

    internal class HttpStatusText
    {
        /// <summary>
        /// Written only by the static constructor and afterwards only read by GetStatusText.
        /// </summary>
        private static Dictionary<Int32, String> statusTexts;

        static HttpStatusText()
        {
            // The table holds every code from 400 to 418, selected codes from 420 to 499, every
            // code from 500 to 511, and 598 and 599. Codes such as 419, 421 or 425 are absent and
            // get the fallback. Dictionary.Add throws on a duplicate key, so each code may appear
            // only once here. A repeated code would make the static constructor fail, and every
            // later use of the class would throw TypeInitializationException.
            statusTexts = new Dictionary<Int32, String>();

            // The number passed to StringTable.Vjk0LLPI54 selects the text and bears no arithmetic
            // relation to the status code beside it, so changing a key does not change which text
            // it gets.
            statusTexts.Add(400, StringTable.Vjk0LLPI54(0));
            statusTexts.Add(401, StringTable.Vjk0LLPI54(94));
            statusTexts.Add(402, StringTable.Vjk0LLPI54(180));
            statusTexts.Add(403, StringTable.Vjk0LLPI54(266));
            statusTexts.Add(404, StringTable.Vjk0LLPI54(342));
            statusTexts.Add(405, StringTable.Vjk0LLPI54(420));
            statusTexts.Add(406, StringTable.Vjk0LLPI54(514));
            statusTexts.Add(407, StringTable.Vjk0LLPI54(626));
            statusTexts.Add(408, StringTable.Vjk0LLPI54(734));
            statusTexts.Add(409, StringTable.Vjk0LLPI54(818));
            statusTexts.Add(410, StringTable.Vjk0LLPI54(922));
            statusTexts.Add(411, StringTable.Vjk0LLPI54(1052));
            statusTexts.Add(412, StringTable.Vjk0LLPI54(1154));
            statusTexts.Add(413, StringTable.Vjk0LLPI54(1242));
            statusTexts.Add(414, StringTable.Vjk0LLPI54(1372));
            statusTexts.Add(415, StringTable.Vjk0LLPI54(1478));
            statusTexts.Add(416, StringTable.Vjk0LLPI54(1550));
            statusTexts.Add(417, StringTable.Vjk0LLPI54(1660));
            statusTexts.Add(418, StringTable.Vjk0LLPI54(1788));
            statusTexts.Add(420, StringTable.Vjk0LLPI54(1816));
            statusTexts.Add(422, StringTable.Vjk0LLPI54(1862));
            statusTexts.Add(423, StringTable.Vjk0LLPI54(1970));
            statusTexts.Add(424, StringTable.Vjk0LLPI54(2056));
            statusTexts.Add(426, StringTable.Vjk0LLPI54(2162));
            statusTexts.Add(428, StringTable.Vjk0LLPI54(2254));
            statusTexts.Add(429, StringTable.Vjk0LLPI54(2362));
            statusTexts.Add(431, StringTable.Vjk0LLPI54(2480));
            statusTexts.Add(444, StringTable.Vjk0LLPI54(2568));
            statusTexts.Add(449, StringTable.Vjk0LLPI54(2682));
            statusTexts.Add(450, StringTable.Vjk0LLPI54(2784));
            statusTexts.Add(451, StringTable.Vjk0LLPI54(2892));
            statusTexts.Add(499, StringTable.Vjk0LLPI54(2986));
            statusTexts.Add(500, StringTable.Vjk0LLPI54(3108));
            statusTexts.Add(501, StringTable.Vjk0LLPI54(3154));
            statusTexts.Add(502, StringTable.Vjk0LLPI54(3278));
            statusTexts.Add(503, StringTable.Vjk0LLPI54(3394));
            statusTexts.Add(504, StringTable.Vjk0LLPI54(3460));
            statusTexts.Add(505, StringTable.Vjk0LLPI54(3570));
            statusTexts.Add(506, StringTable.Vjk0LLPI54(3672));
            statusTexts.Add(507, StringTable.Vjk0LLPI54(3810));
            statusTexts.Add(508, StringTable.Vjk0LLPI54(3902));
            statusTexts.Add(509, StringTable.Vjk0LLPI54(4028));
            statusTexts.Add(510, StringTable.Vjk0LLPI54(4080));
            statusTexts.Add(511, StringTable.Vjk0LLPI54(4176));

            statusTexts.Add(598, StringTable.Vjk0LLPI54(4282));
            statusTexts.Add(599, StringTable.Vjk0LLPI54(4360));
        }

        /// <summary>
        /// For example, GetStatusText(404) returns the text added for 404, while GetStatusText(419)
        /// and GetStatusText(200) find no key and return the fallback.
        /// </summary>
        public static String GetStatusText(Int32 statusCode)
        {
            if (
                statusTexts.ContainsKey(statusCode))
            {
                return statusTexts[statusCode];
            }

            // The same fallback covers unknown 4xx and 5xx codes and every 1xx, 2xx and 3xx code,
            // none of which the table contains.
            return StringTable.Vjk0LLPI54(4444);
        }
    }
}

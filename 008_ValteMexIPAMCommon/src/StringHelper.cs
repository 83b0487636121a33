/*
 * Splits a delimited string and converts each piece to T with Convert.ChangeType; e.g. "1,2,3"
 * with ',' as int gives [1,2,3], and a piece that cannot be converted throws.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.IPAM.Common {
    public static class StringHelper {

        public static List<T> Split<T>(string objectids, char delimiter) {
            String[] strIds = objectids.Split(delimiter);
            List<T> ids = new List<T>();
            for (int i = 0; i < strIds.Length; i++) {
                T id = (T)Convert.ChangeType(strIds[i], typeof(T));
                ids.Add(id);
            }
            return ids;
        }
    }
}

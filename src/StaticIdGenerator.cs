/*
 * Returns increasing integers starting at 0, one per call.
 */
using UnityEngine;

internal static class IdGenerator {
    static int idSource;

    public static int getId() {
        return idSource++;
    }
}

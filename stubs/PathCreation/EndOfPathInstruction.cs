/*
 * Stand-in replacement for Path Creator's core (EndOfPathInstruction), written from its callers in
 * src/PathCreation/Examples. Past the ends, Loop wraps round, Reverse goes back and forth and Stop
 * holds the end.
 */
namespace PathCreation {
    public enum EndOfPathInstruction { Loop, Reverse, Stop }
}

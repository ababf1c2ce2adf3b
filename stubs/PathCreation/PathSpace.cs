/*
 * Stand-in replacement for Path Creator's core (PathSpace), written from its callers in
 * src/PathCreation/Examples. xy and xz keep a path in that plane.
 */
namespace PathCreation {
    public enum PathSpace { xyz, xy, xz }
}

/*
 * Plain record of one street segment's two endpoint coordinates.
 */
using Sim;
using Sim.ResourceSim;
using UnityEngine;

public class MapStreet
{
    public int x1, y1, x2, y2;

    public MapStreet(int _x1, int _y1, int _x2, int _y2)
    {
        x1 = _x1;
        y1 = _y1;
        x2 = _x2;
        y2 = _y2;
    }
}

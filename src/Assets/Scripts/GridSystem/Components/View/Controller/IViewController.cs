/*
 * The members a grid item's view exposes: its object, position, scale, showing, reset and sorting
 * layer.
 */
using UnityEngine;

namespace BrataRen.Farmest
{
    public interface IViewController
    {
        GameObject gameObject { get; }

        Vector3 position { get; set; }

        Vector3 scale { get; set; }

        void Show(bool animated);

        void Reset();

        void MoveToSortingLayer(string layerName);
    }
}

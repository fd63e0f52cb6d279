// Stand-in for the DinoFracture add-on: an object breaks into a few box pieces, each with a
// Rigidbody like the original's and a BoxCollider on the original's box, under one root object in the original's place.
using System;
using UnityEngine;

namespace DinoFracture
{
    public class OnFractureEventArgs
    {
        public GameObject FracturePiecesRootObject;
    }

    public class AsyncFractureResult
    {
        public event Action<OnFractureEventArgs> OnFractureComplete;

        internal void Complete(OnFractureEventArgs args) => OnFractureComplete?.Invoke(args);
    }

    public class FractureOnCollision : MonoBehaviour
    {
        public float ForceThreshold;
    }

    public class FractureGeometry : MonoBehaviour
    {
        const int k_Pieces = 4;

        bool m_Fractured;

        /// <summary>
        /// Null once the object has broken. Otherwise the pieces take its place, it is deactivated
        /// and sent OnFracture, and the result completes on the next frame.
        /// </summary>
        public AsyncFractureResult Fracture(Vector3 localPos)
        {
            if (m_Fractured)
            {
                return null;
            }
            m_Fractured = true;
            BoxCollider box = GetComponent<BoxCollider>();
            Rigidbody body = GetComponent<Rigidbody>();
            GameObject root = new GameObject(name + " Pieces");
            root.transform.position = transform.position;
            for (int i = 0; i < k_Pieces; i++)
            {
                GameObject piece = new GameObject($"{name} Piece {i + 1}");
                piece.layer = gameObject.layer;
                piece.transform.SetParent(root.transform);
                piece.transform.position = transform.position;
                piece.transform.rotation = transform.rotation;
                piece.transform.localScale = transform.lossyScale;
                Rigidbody pieceBody = piece.AddComponent<Rigidbody>();
                pieceBody.mass = (body != null ? body.mass : 1) / k_Pieces;
                pieceBody.constraints = body != null ? body.constraints : RigidbodyConstraints.None;
                BoxCollider pieceBox = piece.AddComponent<BoxCollider>();
                pieceBox.center = box != null ? box.center : Vector3.zero;
                pieceBox.size = box != null ? box.size : Vector3.one;
            }
            OnFractureEventArgs args = new OnFractureEventArgs { FracturePiecesRootObject = root };
            gameObject.SetActive(false);
            gameObject.SendMessage("OnFracture", args);
            AsyncFractureResult result = new AsyncFractureResult();
            Engine.s_NextFrame.Add(() => result.Complete(args));
            return result;
        }
    }
}

/*
 * Event data that carries the CoinType of a collected pickup.
 */
using UnityEngine;
using System;
using Global;


public class CoinCollectedEventArgs : EventArgs {

    public CoinType coinType { get; set; }
}

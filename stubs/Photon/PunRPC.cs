// Stand-in for PunRPC (Photon PUN classic): marks the methods PhotonView.RPC may call.
using System;

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

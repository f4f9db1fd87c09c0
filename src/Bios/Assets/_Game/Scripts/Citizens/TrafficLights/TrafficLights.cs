/*
 * Runs one traffic light cycle for a road piece. Its road nodes get green one at a time in
 * round-robin order with a pedestrian phase after each, and the matching light props show green or
 * red. Blocking is set through IsBlocked on road nodes and sidewalk vertices. The cycle runs as a
 * coroutine on an outside runner, and Stop leaves everything unblocked.
 */
using Assets.LanraRa.Utilities.Pulls;
using System.Collections;
using System.Collections.Generic;
using AllaVex.Engine.BuildingSystem.MapObjects;
using AllaVex.GameLogic.TrafficSystem.Citizens;
using AllaVex.Utils.Services;
using UnityEngine;
using UnityEngine.AI;
using Random = UnityEngine.Random;

namespace AllaVex.GameLogic.TrafficSystem.Lights
{
    public class TrafficLights
    {
        private readonly RoadMapObjectView _view;
        private readonly List<RoadGraphNode> _roadNodes = new List<RoadGraphNode>();
        private readonly List<SidewalkVertex> _sidewalkVertices = new List<SidewalkVertex>();
        private Coroutine _coroutine;

        public TrafficLights(RoadMapObjectView view)
        {
            _view = view;
        }

        public void AddRoadNode(RoadGraphNode node)
        {
            _roadNodes.Add(node);
        }

        public void AddSidewalkVertex(SidewalkVertex vertex)
        {
            _sidewalkVertices.Add(vertex);
        }

        public void Start(IRoutineRunner routineRunner, TrafficConfig trafficConfig)
        {
            // Stopping first means a repeated Start leaves at most one cycle running per instance.
            Stop(routineRunner);
            var routine = StartSwitchingLights(trafficConfig);
            _coroutine = routineRunner.StartCoroutine(routine);
        }

        public void Stop(IRoutineRunner routineRunner)
        {
            if (_coroutine != null)
            {
                routineRunner.StopCoroutine(_coroutine);
                _coroutine = null;
            }

            // a stopped light blocks none of its corners
            _roadNodes.ForEach(node => node.IsBlocked = false);
            SetPedestrianLight(true);
        }

        private IEnumerator StartSwitchingLights(TrafficConfig trafficConfig)
        {
            int nodesCount = _roadNodes.Count;
            if (nodesCount == 0)
            {
                // With no road nodes the cycle ends at once, leaving nodes and sidewalks as Stop
                // set them, unblocked.
                yield break;
            }

            // Integer Random.Range excludes the upper bound, so any valid index can get the first
            // green.
            int currentNode = Random.Range(0, nodesCount);
            var waitForGreenLight = new WaitForSeconds(trafficConfig.GreenLightDuration);
            var waitForPedestrians = new WaitForSeconds(trafficConfig.PedestrianLightDuration);
            for (int i = 0; i < nodesCount; i++)
            {
                SetLight(_roadNodes[i], false);
            }

            // A random delay of up to one green phase, with every road node red, offsets the cycle
            // so lights started together do not switch in step.
            yield return new WaitForSeconds(Random.Range(0f, trafficConfig.GreenLightDuration));
            while (true)
            {
                // Pedestrians are blocked only while a road node is green. Example with three
                // nodes starting at 1: node 1, pedestrians, node 2, pedestrians, node 0,
                // pedestrians, node 1 again.
                SetPedestrianLight(false);
                SetLight(_roadNodes[currentNode], true);
                yield return waitForGreenLight;
                SetLight(_roadNodes[currentNode], false);

                SetPedestrianLight(true);
                yield return waitForPedestrians;

                currentNode++;
                if (currentNode >= nodesCount)
                {
                    currentNode = 0;
                }
            }
            // ReSharper disable once FunctionNeverReturns
        }

        private void SetLight(RoadGraphNode node, bool isGreen)
        {
            node.IsBlocked = !isGreen;
            // The prop is found by the node's direction. Without a matching RoadTrafficLightItem,
            // only the node's blocking changes.
            var trafficLight = _view.RoadPropsView.GetTrafficLightItem(node.Direction) as RoadTrafficLightItem;
            if (trafficLight != null)
            {
                if (isGreen)
                {
                    trafficLight.ShowGreenLight();
                }
                else
                {
                    trafficLight.ShowRedLight();
                }
            }
        }

        private void SetPedestrianLight(bool isGreen)
        {
            foreach (var vertex in _sidewalkVertices)
            {
                vertex.IsBlocked = !isGreen;
            }
        }
    }
}

uniform mat4 WorldViewProj;
uniform mat4 World;
uniform mat4 WorldInverseTranspose;

attribute vec3 Position0;
attribute vec3 Normal0;

varying vec3 vPosition;
varying vec3 vNormal;

void main()
{
    gl_Position = WorldViewProj * vec4(Position0, 1.0);
    vPosition = (World * vec4(Position0, 1.0)).xyz;
    vNormal = (WorldInverseTranspose * vec4(Normal0, 0.0)).xyz;
}

precision mediump float;

uniform samplerCube Texture0;
varying vec3 vDirection;

void main()
{
    gl_FragColor = textureCube(Texture0, vDirection);
}

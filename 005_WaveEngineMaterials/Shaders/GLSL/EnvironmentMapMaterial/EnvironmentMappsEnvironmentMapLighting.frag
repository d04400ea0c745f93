precision mediump float;

uniform sampler2D Texture0;
uniform samplerCube Texture1;

varying vec2 vTexCoord;
varying vec3 vDiffuse;
varying vec3 vReflection;
varying float vAmount;

void main()
{
    vec4 color = texture2D(Texture0, vTexCoord);
    color.rgb = mix(color.rgb * vDiffuse, textureCube(Texture1, vReflection).rgb, vAmount);
    gl_FragColor = color;
}
